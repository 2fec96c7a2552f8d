/*
 * Walks a parsed method body to find the call or object creation the caret belongs to. A call
 * starting before the caret is taken when its parenthesis depth is not zero or when the caret lies
 * inside its span. Its arguments are visited afterwards, so a nested call that also qualifies
 * replaces it. InnerExpression stays null if nothing qualifies.
 */
using System.Collections.Generic;
using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.NRefactory.Visitors;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers;
using TypeMock.Productivity.Common.ExtensionMethods.SharpDevelop;

namespace TypeMock.Productivity.Common.Model.Visitors
{
    public class FindCallExpressionVisitor : AbstractAstVisitor
    {
        private readonly string code;
        private readonly Location location;
        private Expression innerExpression;
        private readonly ExpressionCodeExtractor codeExtractor;

        public FindCallExpressionVisitor(CodeLocation location, string code)
        {
            this.code = code;
            // NRefactory's Location constructor takes the column first, hence the swapped order.
            this.location = new Location(location.Column, location.Line);
            this.codeExtractor = new ExpressionCodeExtractor();
        }

        public Expression InnerExpression { get { return innerExpression;} }

        public override object VisitInvocationExpression(InvocationExpression invocationExpression, object data)
        {
            // Only the arguments are visited, not the call's target, and a call rejected by
            // VisitCallExpression is skipped together with its arguments.
            if(VisitCallExpression(invocationExpression))
            {
                VisitArguments(invocationExpression.Arguments);
            }
            return null;
        }

        public override object VisitObjectCreateExpression(ObjectCreateExpression objectCreateExpression, object data)
        {
            if(VisitCallExpression(objectCreateExpression))
            {
                VisitArguments(objectCreateExpression.Parameters);
            }
            return null;
        }

        private bool VisitCallExpression(Expression callExpression)
        {
            // A call starting exactly at the caret is excluded as well.
            if(callExpression.StartLocation >= location)
            {
                return false;
            }

            bool isCurrentCallExpression = callExpression.StartLocation <= location &&
                                           location < callExpression.EndLocation;
            // Qualifying calls are recorded in visit order, so a later qualifying call in the
            // block overwrites an earlier one.
            if(!IsExpressionEndingWithParenthesis(callExpression))
            {
                innerExpression = callExpression;
            }
            else if(isCurrentCallExpression)
            {
                innerExpression = callExpression;
            }

            return true;
        }

        private void VisitArguments(IEnumerable<Expression> arguments)
        {
            foreach (Expression argument in arguments)
            {
                argument.AcceptVisitor(this, null);
            }
        }


        private bool IsExpressionEndingWithParenthesis(INode invocationExpression)
        {
            var beginLocation = invocationExpression.StartLocation.ToCodeLocation();
            var endLocation = invocationExpression.EndLocation.ToCodeLocation();
            // The text of the whole call is cut from the body and handed to InvocationCodeString
            // with the caret location to measure its parenthesis depth.
            var expressionCode = codeExtractor.Extract(beginLocation,
                endLocation, code);
            var invocationCodeString = new InvocationCodeString(expressionCode, location);
            return invocationCodeString.GetParenthesisDepth() == 0;
        }

    }
}
