/*
 * Answers editor queries about method invocations by joining the project synchronizer's
 * compilation units with a SharpDevelop NRefactory resolver. For overloads, it refreshes the
 * invocation's code file, locates the call expression at the start of its argument list, resolves
 * it and hands the result to an overloads builder. For arguments, it picks a type resolver by
 * expression kind and stores the resolved type on the argument wrapper. One resolver, built for
 * the project content's language, is shared by every call and every type resolver it creates.
 */
using System;
using System.Collections.Generic;
using TypeMock.Productivity.Common.Interfaces;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers;
using TypeMock.Productivity.Common.Model.TypeResolvers;
using TypeMock.Productivity.Common.Synchronization;
using ICSharpCode.SharpDevelop.Dom;
using System.IO;
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using ICSharpCode.SharpDevelop.Dom.NRefactoryResolver;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.SharpDevelop.Dom.CSharp;
using TypeMock.Productivity.Common.Model.Visitors;

namespace TypeMock.Productivity.Common.Model
{
    public class CodeDomExplorer : ICodeDomExplorer
    {
        readonly ProjectSynchronizer projectSynchronizer;
        readonly NRefactoryResolver resolver;

        public CodeDomExplorer(ProjectSynchronizer synchronizer)
        {
            this.projectSynchronizer = synchronizer;
            // Shared with every type resolver from GetExpressionTypeResolver and passed to the
            // static helper by callers.
            this.resolver = new NRefactoryResolver(synchronizer.ProjectContent.Language);
        }

        public IEnumerable<IMethodReference> GetOverloadsForInvocation(IInvocationExpression invocationExpression)
        {
            CodeFile codeFile = invocationExpression.CodeFile;
            // Runs before GetParseInformation, so the compilation unit is read after the file is
            // updated.
            projectSynchronizer.UpdateCodeFile(codeFile);

            ParseInformation parseInformation = this.GetParseInformation(codeFile);

            ExpressionResult expressionResult = FindExpression(parseInformation, invocationExpression, codeFile.Code);

            ResolveResult resolveResult = this.GetResolveResult(parseInformation, codeFile.Code, expressionResult);

            IOverloadsBuilder overloadsBuilder = OverloadsBuildersFactory.Create(resolveResult);

            return overloadsBuilder.GetOverloads();
        }

        public void ResolveAndSetArgumentType(IArgument argument, IInvocationExpression invocationExpression)
        {
            var argumentWrapper = argument as SharpDevelopArgumentWrapper;
            
            if (argumentWrapper == null)
            {
                throw new ArgumentException("argument can only be a SharpDevelopArgumentWrapper!");
            }

            Expression argumentExpression = argumentWrapper.ArgumentExpression;
            // The code file comes from the wrapper's own invocation, while the
            // invocationExpression parameter goes only to the type resolver.
            CodeFile codeFile = argumentWrapper.InvocationExpression.CodeFile;

            ParseInformation parseInformation = this.GetParseInformation(codeFile);

            TypeResolverBase typeResolver = this.GetExpressionTypeResolver(argumentExpression);
            
            argumentWrapper.ArgumentType = typeResolver.ResolveArgumentType(codeFile, invocationExpression, parseInformation);
        }

        /// <summary>
        /// Lazy: types are resolved only as the result is enumerated, and the same argument
        /// instances are yielded after being changed.
        /// </summary>
        public IEnumerable<IArgument> ResolveArgumentTypes(IEnumerable<IArgument> arguments)
        {
            // The foreach cast throws InvalidCastException for any argument that is not a
            // SharpDevelopArgumentWrapper.
            foreach (SharpDevelopArgumentWrapper argument in arguments)
            {
                ResolveAndSetArgumentType(argument, argument.InvocationExpression);

                yield return argument;
            }
        }

        /// <summary>
        /// Literals and object creations get dedicated resolvers; every other expression kind falls
        /// through to the identifier resolver.
        /// </summary>
        private TypeResolverBase GetExpressionTypeResolver(Expression expression)
        {
            if (expression is PrimitiveExpression)
            {
                return new PrimitiveTypeResolver(expression, this.resolver);
            }

            if (expression is ObjectCreateExpression)
            {
                return new CreationTypeResolver(expression, this.resolver);
            }

            return new IdentifierTypeResolver(expression, this.resolver);
        }

        private ResolveResult GetResolveResult(ParseInformation parseInformation, string code, ExpressionResult expression)
        {
            return this.resolver.Resolve(expression, parseInformation, code);
        }

        private static ExpressionResult FindExpression(ParseInformation parseInformation, IInvocationExpression invocationExpression, string code)
        {
            var expressionFinder = new CSharpExpressionFinder(parseInformation);

            // The expression finder searches from the absolute offset where the argument list
            // begins.
            int pos = invocationExpression.BeginningOfArgumentList.CalculateAbsoluteOffset(code);

            return expressionFinder.FindExpression(code, pos);
        }

        private ParseInformation GetParseInformation(CodeFile codeFile)
        {
            ICompilationUnit cu = projectSynchronizer.CompilationUnitMap.GetCompilationUnitForFile(codeFile.Path);
            // A new ParseInformation wraps the current compilation unit on each call.
            return new ParseInformation(cu);
        }

        /// <summary>
        /// Returns null when no current member can be parsed from the code, otherwise whatever the
        /// variable visitor found.
        /// </summary>
        public static VariableDeclaration GetVariableDeclarationInMethod(string variableName, NRefactoryResolver resolver, string code)
        {
            INode node = resolver.ParseCurrentMember(code);

            if (node == null)
            {
                return null;
            }

            var findVariableVisitor = new FindVariableVisitor(variableName);
            node.AcceptVisitor(findVariableVisitor, null);
            return findVariableVisitor.FoundVariable;
        }
    }
}
