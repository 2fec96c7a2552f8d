// Stands in for SharpDevelop's NRefactory 4: Location, SupportedLanguage, IParser and ParserFactory
// (ICSharpCode.NRefactory), the parser and lexer being Roslyn's.
using System;
using System.IO;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.NRefactory.Parser;
using Microsoft.CodeAnalysis.CSharp;

namespace ICSharpCode.NRefactory
{
    /// <summary>
    /// A 1-based position in source text; ordered by line, then by column.
    /// </summary>
    public struct Location : IComparable<Location>, IEquatable<Location>
    {
        public static readonly Location Empty = new Location(-1, -1);

        private readonly int x, y;

        public Location(int column, int line)
        {
            x = column;
            y = line;
        }

        public int Column { get { return x; } }
        public int Line { get { return y; } }
        public bool IsEmpty { get { return x <= 0 && y <= 0; } }

        public int CompareTo(Location other)
        {
            if (this == other)
                return 0;
            return this < other ? -1 : 1;
        }

        public bool Equals(Location other) { return this == other; }
        public override bool Equals(object obj) { return obj is Location && this == (Location)obj; }
        public override int GetHashCode() { return unchecked(87 * x.GetHashCode() ^ y.GetHashCode()); }
        public override string ToString() { return string.Format("(Line {1}, Col {0})", x, y); }

        public static bool operator ==(Location a, Location b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Location a, Location b) { return !(a == b); }
        public static bool operator <(Location a, Location b) { return a.y < b.y || (a.y == b.y && a.x < b.x); }
        public static bool operator >(Location a, Location b) { return b < a; }
        public static bool operator <=(Location a, Location b) { return !(b < a); }
        public static bool operator >=(Location a, Location b) { return !(a < b); }
    }

    public enum SupportedLanguage
    {
        CSharp,
        VBNet
    }

    public interface IParser : IDisposable
    {
        bool ParseMethodBodies { get; set; }
        CompilationUnit CompilationUnit { get; }
        void Parse();
        BlockStatement ParseBlock();
    }

    public static class ParserFactory
    {
        /// <summary>
        /// Ignores the language for this method and for CreateLexer below, so VBNet text is read as
        /// C#, whereas NRefactory's factory returns a VB.NET parser or lexer for VBNet.
        /// </summary>
        public static IParser CreateParser(SupportedLanguage language, TextReader textReader)
        {
            return new CSharpParser(textReader.ReadToEnd());
        }

        public static ILexer CreateLexer(SupportedLanguage language, TextReader textReader)
        {
            return new Parser.CSharp.Lexer(textReader.ReadToEnd());
        }
    }

    /// <summary>
    /// Parses C# text with Roslyn and converts what the callers walk into the NRefactory AST.
    /// </summary>
    internal class CSharpParser : IParser
    {
        private readonly string text;

        public CSharpParser(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Stored but never read, so Parse keeps every method body, unlike NRefactory's parser,
        /// which skips method bodies when this is false.
        /// </summary>
        public bool ParseMethodBodies { get; set; }
        public CompilationUnit CompilationUnit { get; private set; }

        public void Parse()
        {
            CompilationUnit = new CompilationUnit { SyntaxTree = CSharpSyntaxTree.ParseText(text) };
            CompilationUnit.EndLocation = RoslynConverter.EndOf(text);
        }

        public BlockStatement ParseBlock()
        {
            return RoslynConverter.ConvertBlock(text);
        }

        public void Dispose()
        {
        }
    }
}
