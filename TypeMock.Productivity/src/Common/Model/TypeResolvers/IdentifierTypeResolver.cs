/*
 * Works out the type of an identifier passed as a call argument. A visitor takes the argument's
 * text, which is then placed at its line and column in the file and resolved by SharpDevelop
 * against the file's code. A concrete resolved type is wrapped in SharpDevelopType. An inferred
 * type falls back to the literal initializer of the local variable through PrimitiveTypeResolver.
 * Every other path gives UnknownType.
 */
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.NRefactory.Visitors;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Dom.NRefactoryResolver;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers.TypeWrappers;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.Model.TypeResolvers {
	class IdentifierTypeResolver : TypeResolverBase {
		public IdentifierTypeResolver(Expression expression, NRefactoryResolver resolver) : base(expression, resolver) { }

		public override IExtendedType ResolveArgumentType(CodeFile codeFile, IInvocationExpression invocationExpression, ParseInformation parseInfo) {
			var argumentExpressionVisitor = new ArgumentExpressionVisitor();
			expression.AcceptVisitor(argumentExpressionVisitor, null);
			
			var argumentText = argumentExpressionVisitor.ArgumentText;
			// When the visitor yields no argument text there is nothing to resolve.
			if (argumentText == null)
				return new UnknownType();

			var resolveResult = ResolveArgumentExpression(parseInfo, expression, codeFile, invocationExpression, argumentText);
			if (resolveResult == null)
				return new UnknownType();
			// A missing type, "Void" and the name "?" are all treated alike, so none of them
			// becomes a SharpDevelopType.
			var unknownOrVoidType = resolveResult.ResolvedType == null ||
				resolveResult.ResolvedType.Name == "Void" ||
												 resolveResult.ResolvedType.Name == "?";

			if (!unknownOrVoidType)
				return new SharpDevelopType(resolveResult.ResolvedType);

			if (resolveResult.ResolvedType is InferredReturnType) {
				return FindLocalVariableType(codeFile,  argumentText, invocationExpression, parseInfo);
			}

			return new UnknownType();
		}

		private ResolveResult ResolveArgumentExpression(ParseInformation parseInfo, Expression argumentExpression,
													   CodeFile codeFile,
													   IInvocationExpression invocationExpression, string argumentText) {
			// The argument is resolved at its own position in the file, which lets the resolver
			// see the names in scope there, against the current code text.
			var location = GetArgumentLocation(invocationExpression, argumentExpression);
			var expressionResult = new ExpressionResult {
				Region = new DomRegion(location.Line, location.Column),
				Context = ExpressionContext.Default,
				Expression = argumentText
			};
			return resolver.Resolve(expressionResult, parseInfo, codeFile.Code);
		}

		private IExtendedType FindLocalVariableType(CodeFile codeFile, string variableName,
													IInvocationExpression invocationExpression,
													 ParseInformation parseInfo) {
			// Only a literal initializer is handled; any other initializer, or no declaration found,
			// yields an unknown type.
			var localVariable = CodeDomExplorer.GetVariableDeclarationInMethod(variableName, resolver, codeFile.Code);
			if (localVariable != null && localVariable.Initializer is PrimitiveExpression) {
				var primitiveTypeResolver = new PrimitiveTypeResolver(localVariable.Initializer, resolver);
				return primitiveTypeResolver.ResolveArgumentType(codeFile, invocationExpression, parseInfo);
			}
			return new UnknownType();
		}

		private static CodeLocation GetArgumentLocation(IInvocationExpression invocationExpression, INode argumentExpression) {
			var relativeLineInExpression = argumentExpression.StartLocation.Line - invocationExpression.LocationInContainingMethod.Line;
			var lineInFile = invocationExpression.BeginningOfArgumentList.Line + relativeLineInExpression;
			return new CodeLocation(lineInFile, argumentExpression.StartLocation.Column);
		}
	}
}
