// Stands in for SharpDevelop's NRefactory 4 lexer: ICSharpCode.NRefactory.Parser (ILexer, Token) and
// ICSharpCode.NRefactory.Parser.CSharp (Tokens, Lexer), tokenizing with Roslyn.
using System;
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Text;

namespace ICSharpCode.NRefactory.Parser
{
    public interface ILexer : IDisposable
    {
        /// <summary>
        /// The next token; after the last one, a token of kind Tokens.EOF.
        /// </summary>
        Token NextToken();
    }

    /// <summary>
    /// A token with its 1-based start and its end (column exclusive).
    /// </summary>
    public class Token
    {
        public Token(int kind, Location location, Location endLocation)
        {
            Kind = kind;
            Location = location;
            EndLocation = endLocation;
        }

        public int Kind { get; private set; }
        public Location Location { get; private set; }
        public Location EndLocation { get; private set; }
    }
}

namespace ICSharpCode.NRefactory.Parser.CSharp
{
    /// <summary>
    /// Token kinds, numbered as in NRefactory 4; a token of any other kind gets 1000 plus its Roslyn SyntaxKind.
    /// </summary>
    public static class Tokens
    {
        public const int EOF = 0;
        public const int Identifier = 1;
        public const int Literal = 2;
        public const int Comma = 14;
        public const int OpenParenthesis = 20;
        public const int CloseParenthesis = 21;
    }

    internal class Lexer : ILexer
    {
        private readonly IEnumerator<SyntaxToken> tokens;
        private readonly TextLineCollection lines;

        public Lexer(string text)
        {
            lines = SourceText.From(text).Lines;
            tokens = SyntaxFactory.ParseTokens(text).GetEnumerator();
        }

        public Token NextToken()
        {
            if (!tokens.MoveNext())
                return null;
            SyntaxToken token = tokens.Current;
            return new Token(GetKind(token), ToLocation(token.SpanStart), ToLocation(token.Span.End));
        }

        private Location ToLocation(int position)
        {
            LinePosition linePosition = lines.GetLinePosition(position);
            return new Location(linePosition.Character + 1, linePosition.Line + 1);
        }

        private static int GetKind(SyntaxToken token)
        {
            switch (token.Kind())
            {
                case SyntaxKind.EndOfFileToken: return Tokens.EOF;
                case SyntaxKind.IdentifierToken: return Tokens.Identifier;
                case SyntaxKind.CommaToken: return Tokens.Comma;
                case SyntaxKind.OpenParenToken: return Tokens.OpenParenthesis;
                case SyntaxKind.CloseParenToken: return Tokens.CloseParenthesis;
            }
            return SyntaxFacts.GetLiteralExpression(token.Kind()) != SyntaxKind.None && !SyntaxFacts.IsKeywordKind(token.Kind())
                ? Tokens.Literal : 1000 + (int)token.Kind();
        }

        public void Dispose()
        {
            tokens.Dispose();
        }
    }
}
