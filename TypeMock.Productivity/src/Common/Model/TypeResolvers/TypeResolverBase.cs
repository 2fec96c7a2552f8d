/*
 * Common base for argument type resolvers. It holds the argument's syntax node and the resolver.
 * Each subclass casts the node to the kind it handles and returns that node's type from
 * ResolveArgumentType.
 */
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Dom.NRefactoryResolver;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.Model.TypeResolvers
{
    internal abstract class TypeResolverBase
    {
        protected readonly Expression expression;
        protected readonly NRefactoryResolver resolver;

        protected TypeResolverBase(Expression expression, NRefactoryResolver resolver)
        {
            this.expression = expression;
            this.resolver = resolver;
        }

        public abstract IExtendedType ResolveArgumentType(CodeFile codeFile,
                                                                 IInvocationExpression invocationExpression,
                                                                 ParseInformation parseInfo);

    }
}
