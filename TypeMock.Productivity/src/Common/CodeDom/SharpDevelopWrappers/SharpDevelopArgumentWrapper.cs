/*
 * Holds one call argument: the invocation it belongs to, its parsed expression and its zero-based
 * position in the call.
 */
using ICSharpCode.NRefactory.Ast;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers
{
    public class SharpDevelopArgumentWrapper : IArgument
    {
        public InvocationExpressionWrapperBase InvocationExpression { get; private set; }
        public Expression ArgumentExpression { get; private set; }
        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns a resolved
        /// type.
        /// </summary>
        public IExtendedType ArgumentType { get; set; }
        public int ArgumentIndex { get; set; }

        public SharpDevelopArgumentWrapper(InvocationExpressionWrapperBase invocationExpression,
                                   Expression argumentExpression,
                                   int argumentIndex)
        {
            InvocationExpression = invocationExpression;
            ArgumentExpression = argumentExpression;
            ArgumentIndex = argumentIndex;
        }
    }
}
