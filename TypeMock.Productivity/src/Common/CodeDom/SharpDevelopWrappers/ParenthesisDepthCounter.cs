/*
 * Tracks parenthesis nesting over a stream of parser tokens: "(" adds one, ")" subtracts one, and
 * other tokens change nothing. For example, f ( g ( ) leaves Depth at 1, and nothing keeps it from
 * going below zero.
 */
using ICSharpCode.NRefactory.Parser;
using ICSharpCode.NRefactory.Parser.CSharp;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers {
   public class ParenthesisDepthCounter {

      public ParenthesisDepthCounter() {
         Depth = 0;
      }

      public int Depth { get; private set; }

      public void UpdateDepth(Token token) {
         if (token.Kind == Tokens.OpenParenthesis)
            Depth += 1;
         if (token.Kind == Tokens.CloseParenthesis)
            Depth -= 1;
      }
   }
}
