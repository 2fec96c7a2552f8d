/*
 * Wraps a parsed call expression together with its source text, the caret and its file, so callers
 * can ask where the caret sits relative to the call. Positions in the file combine the node's
 * start, which is relative to the containing method, with the method body's distance from the top
 * of the file. Caret questions are answered by an InvocationCodeString that the constructor builds
 * once from the expression text and the caret. Subclasses supply the argument nodes, and
 * GetArguments wraps them.
 */
using System.Collections.Generic;
using ICSharpCode.NRefactory.Ast;
using TypeMock.Productivity.Common.ExtensionMethods.SharpDevelop;
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers
{
    public abstract class InvocationExpressionWrapperBase : IInvocationExpression
    {
        private readonly InvocationCodeString invocationCodeString;
        private readonly Expression invocationExpression;
        private readonly LocationDistance distanceFromBeginningOfFileToMethodBody;

        public CodeFile CodeFile { get; private set; }
        public string ExpressionCode { get; private set; }
        protected abstract List<Expression> GetCallArguments();

        protected InvocationExpressionWrapperBase(string expressionCode, CodeLocation caretLocation, Expression invocationExpression, LocationDistance distanceFromBeginningOfFileToMethodBody, CodeFile codeFile)
        {
            CodeFile = codeFile;
            ExpressionCode = expressionCode;
            this.invocationExpression = invocationExpression;
            this.distanceFromBeginningOfFileToMethodBody = distanceFromBeginningOfFileToMethodBody;
            // Built once here, so all later caret queries refer to the caret that was given at
            // construction.
            invocationCodeString = new InvocationCodeString(expressionCode, caretLocation.ToSharpDevelopLocation());
        }

        public bool IsInMethodArguments
        {
            get
            {
                // A positive depth means the caret lies inside at least one open parenthesis of
                // the expression text.
                return invocationCodeString.GetParenthesisDepth() > 0;
            }
        }

        public CodeLocation BeginningOfArgumentList
        {
            get
            {
                // Worked example: a call that starts at (2,5) inside the method, a method body
                // offset of (10,0) and a distance of (0,6) to the parenthesis give (12,5) in the
                // file, then (12,11).
                var locationInContainingMethod = invocationExpression.StartLocation.ToCodeLocation();
                var containingMethodsLocationCalculator = new LocationDistanceCalculator(locationInContainingMethod);

                var distanceFromBeginningOfInvocationToParenthesis = MethodInvocationExpressionParser.DistanceToFirstParenthesis(ExpressionCode);
                var invocationLocationInFile = containingMethodsLocationCalculator.AddDistance(distanceFromBeginningOfFileToMethodBody);
                var invocationLocationInFileCalculator = new LocationDistanceCalculator(invocationLocationInFile);

                return invocationLocationInFileCalculator.AddDistance(distanceFromBeginningOfInvocationToParenthesis);
            }

        }

        public CodeLocation LocationInContainingMethod
        {
            get
            {
                return invocationExpression.StartLocation.ToCodeLocation();
            }
        }

        public int IndexOfCurrentArgument
        {
            get
            {
                return invocationCodeString.GetArgumentIndex();
            }
        }

        public IEnumerable<IArgument> GetArguments()
        {
            // Lazy: the argument list is fetched when enumeration starts, and each wrapper gets
            // its zero-based position.
            var arguments = GetCallArguments();
            int argumentIndex = 0;

            while (argumentIndex < arguments.Count)
            {
                var argumentExpression = arguments[argumentIndex];
                yield return new SharpDevelopArgumentWrapper(this, argumentExpression, argumentIndex);

                argumentIndex++;
            }
        }

        public bool DoesCurrentArgumentHaveText()
        {
            // Uses the first opening parenthesis, so a call in the invoked target, as in
            // "a.B().C(x)", shifts what is seen as the argument list.
            var substringFromParenthesis = ExpressionCode.Substring(ExpressionCode.IndexOf('(') + 1);
            // The trailing ';' is removed before the ')' because it comes after it in a full
            // statement. For "Foo(a, );" the text becomes "a, ", which splits into "a" and " ", so
            // index 1 trims to empty and the result is false.
            if (substringFromParenthesis.EndsWith(";"))
            {
                substringFromParenthesis = substringFromParenthesis.Remove(substringFromParenthesis.Length-1);
            }

            if (substringFromParenthesis.EndsWith(")"))
            {
                substringFromParenthesis = substringFromParenthesis.Remove(substringFromParenthesis.Length - 1);
            }

            // Every comma splits the text, so the piece chosen is the one whose comma count
            // matches IndexOfCurrentArgument.
            string[] arguments = substringFromParenthesis.Split(',');
            string currentArgument = arguments[IndexOfCurrentArgument].Trim();
            return !string.IsNullOrEmpty(currentArgument);
        }
    }
}
