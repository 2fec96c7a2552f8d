/*
 * Resolves the type of a literal argument from the runtime type of its parsed value, and wraps it
 * so it looks like any other resolved type.
 */
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Dom.NRefactoryResolver;
using ICSharpCode.SharpDevelop.Dom.ReflectionLayer;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers.TypeWrappers;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.Model.TypeResolvers
{
    internal class PrimitiveTypeResolver : TypeResolverBase
    {
        public PrimitiveTypeResolver(Expression expression, NRefactoryResolver resolver)
            : base(expression, resolver)
        {
        }

        public override IExtendedType ResolveArgumentType(CodeFile codeFile,
                                                         IInvocationExpression invocationExpression,
                                                         ParseInformation parseInfo)
        {
            var primitiveExpression = expression as PrimitiveExpression;
            string stringValue = primitiveExpression.StringValue;
            // A null literal has no value whose type could be taken, and calling Value.GetType()
            // on it would throw, so it yields UnknownType instead.
            if (stringValue == "null")
            {
                return new UnknownType();
            }
            
            // For example, 42 parses to an Int32 value and "a" to a String, so those CLR types are
            // wrapped through reflection in the most recent compilation unit.
            var codeType = primitiveExpression.Value.GetType();
            var reflectionClass = new ReflectionClass(parseInfo.MostRecentCompilationUnit, codeType,
                                                                                  codeType.FullName, null);
            var returnType = new DefaultReturnType(reflectionClass);

            return new SharpDevelopType(returnType);
            
        }
    }
}
