/*
 * Adapts a constructor call such as new Foo(a, b) to the invocation-wrapper base, so it is treated
 * like a method call. Only the source of the argument list differs; location and file data pass
 * straight to the base.
 */
using System.Collections.Generic;
using ICSharpCode.NRefactory.Ast;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers
{
    public class ObjectCreationExpressionWrapper : InvocationExpressionWrapperBase
    {
        private readonly ObjectCreateExpression objectCreateExpression;

        public ObjectCreationExpressionWrapper(string expressionCode, CodeLocation caretLocation, ObjectCreateExpression objectCreateExpression, LocationDistance distanceFromBeginningOfFileToMethodBody, CodeFile codeFile)
            : base(expressionCode, caretLocation, objectCreateExpression, distanceFromBeginningOfFileToMethodBody, codeFile)
        {
            this.objectCreateExpression = objectCreateExpression;
        }

        /// <summary>
        /// Supplies the constructor's argument expressions; for new Foo(a, b) this is the list [a,
        /// b].
        /// </summary>
        protected override List<ICSharpCode.NRefactory.Ast.Expression> GetCallArguments()
        {
            return objectCreateExpression.Parameters;
        }
    }
}
