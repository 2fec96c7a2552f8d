/*
 * Concrete invocation wrapper for method-call expressions. It passes everything to the base class
 * and supplies the call's argument nodes, which the base class wraps one by one when arguments are
 * enumerated.
 */
using System.Collections.Generic;
using ICSharpCode.NRefactory.Ast;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers
{
    public class InvocationExpressionWrapper : InvocationExpressionWrapperBase
    {
        /// <summary>
        /// Typed copy of the node, because the base class keeps it only as an Expression, which has
        /// no Arguments list.
        /// </summary>
        private readonly InvocationExpression invocationExpression;

        public InvocationExpressionWrapper(string expressionCode, CodeLocation caretLocation, InvocationExpression invocationExpression, LocationDistance distanceFromBeginningOfFileToMethodBody, CodeFile codeFile)
            : base(expressionCode, caretLocation, invocationExpression, distanceFromBeginningOfFileToMethodBody, codeFile)
        {
            this.invocationExpression = invocationExpression;
        }

        protected override List<Expression> GetCallArguments()
        {
            return invocationExpression.Arguments;
        }
    }
}
