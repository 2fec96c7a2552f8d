/*
 * Picks a wrapper for a parsed call expression. An object creation becomes an
 * ObjectCreationExpressionWrapper and a method invocation becomes an InvocationExpressionWrapper.
 * Both get the same source text, caret offset, method-body distance and code file.
 */
using System;
using ICSharpCode.NRefactory.Ast;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers {
	public class CallExpressionsWrappersFactory {
		public static Interfaces.CodeDom.IInvocationExpression CreateCallExpressionWrapper(Expression expression,
																				string expressionCode,
																				CodeLocation caretLocationRelativeToExpression,
													  LocationDistance distanceOfMethodBodyFromBeginningOfFile,
													  CodeFile codeFile) {
			if (expression is ObjectCreateExpression)
				return new ObjectCreationExpressionWrapper(expressionCode, caretLocationRelativeToExpression,
														   (ObjectCreateExpression)expression,
														   distanceOfMethodBodyFromBeginningOfFile, codeFile);
			if (expression is InvocationExpression)
				return new InvocationExpressionWrapper(expressionCode, caretLocationRelativeToExpression,
													   (InvocationExpression)expression,
													   distanceOfMethodBodyFromBeginningOfFile, codeFile);
			// Any other expression kind, including a null expression (both `is` checks fail on
			// null), ends in an ArgumentException, so callers never receive a null wrapper.
			throw new ArgumentException("Expression is of unknown type");
		}
	}
}
