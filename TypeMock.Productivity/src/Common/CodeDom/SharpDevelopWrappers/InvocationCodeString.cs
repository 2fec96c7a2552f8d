/*
 * Lexes a call's source text with the NRefactory C# lexer and reads the tokens that come before a
 * given location. From them it derives how deep in parentheses that location is and which argument
 * it falls in. Each query lexes the text again from the start through the lazy token sequence.
 * Breaking out of the foreach disposes the lexer.
 */
using System.Collections.Generic;
using System.IO;
using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Parser;
using ICSharpCode.NRefactory.Parser.CSharp;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers {
	public class InvocationCodeString {
		private readonly string expressionCode;
		private readonly Location locationInExpression;

		public InvocationCodeString(string expressionCode, Location locationInExpression) {
			this.expressionCode = expressionCode;
			this.locationInExpression = locationInExpression;
		}

		public int GetParenthesisDepth() {
			var counter = new ParenthesisDepthCounter();

			foreach (var token in GetTokens()) {
				// A token that starts at the location itself is excluded, so a '(' right at the
				// caret does not add to the depth.
				if (token.Location >= locationInExpression)
					break;
				counter.UpdateDepth(token);
			}
			return counter.Depth;
		}

		private IEnumerable<Token> GetTokens() {
			using (var lexer = ParserFactory.CreateLexer(SupportedLanguage.CSharp, new StringReader(expressionCode))) {
				var token = lexer.NextToken();
				while (token != null && token.Kind != Tokens.EOF) {
					yield return token;
					token = lexer.NextToken();
				}
			}
		}

		/// <summary>
		/// Only tokens that end at or before the location are counted. Only commas seen while the
		/// depth is 1 add to the index, so commas inside nested calls are skipped. For example, in
		/// "Foo(a, Bar(b, c), |" two commas sit at depth 1 and the index is 2.
		/// </summary>
		public int GetArgumentIndex() {
			var commas = 0;
			var parenthesisCounter = new ParenthesisDepthCounter();
			
			foreach (var token in GetTokens()) {
				if (token.EndLocation > locationInExpression)
					break;

				parenthesisCounter.UpdateDepth(token);
				bool isCommaInCurrentExpression = (parenthesisCounter.Depth == 1);
				if (isCommaInCurrentExpression && token.Kind == Tokens.Comma)
					commas++;
			}

			return commas;
		}
	}
}
