/*
 * Resolves the type of an argument written as a new-object expression. It looks up the name of the
 * created type in the parser's resolver and wraps the result.
 */
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Dom.NRefactoryResolver;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers.TypeWrappers;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.Model.TypeResolvers
{
    internal class CreationTypeResolver : TypeResolverBase
    {
        public CreationTypeResolver(Expression expression, NRefactoryResolver resolver)
            : base(expression, resolver)
        {
        }

        public override IExtendedType ResolveArgumentType(CodeFile codeFile, IInvocationExpression invocationExpression, ParseInformation parseInfo)
        {
            var creationExpression = expression as ObjectCreateExpression;
            TypeReference typeReference = creationExpression.CreateType;
            // The generic argument count is passed so that, for List<int>, the lookup is for a
            // type named List with one type parameter.
            SearchTypeResult searchTypeResult = resolver.SearchType(typeReference.Type, typeReference.GenericTypes.Count, typeReference.StartLocation);

            IReturnType returnType = searchTypeResult.Result;
            return new SharpDevelopType(returnType);
        }
    }
}
