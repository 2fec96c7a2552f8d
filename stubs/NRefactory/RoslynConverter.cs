// Stands in for SharpDevelop's NRefactory 4 C# parser (ParseBlock): Roslyn parses the text, with its
// error recovery for code being typed, and the parts the add-in walks become NRefactory AST nodes.
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.NRefactory.Ast;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;

namespace ICSharpCode.NRefactory
{
    internal class RoslynConverter
    {
        private static readonly Dictionary<string, string> keywordTypes =
            "bool Boolean byte Byte sbyte SByte char Char decimal Decimal double Double float Single int Int32 uint UInt32 long Int64 ulong UInt64 object Object short Int16 ushort UInt16 string String void Void"
            .Split(' ').Select((word, i) => new { word, i }).GroupBy(w => w.i / 2)
            .ToDictionary(g => g.First().word, g => "System." + g.Last().word);

        private readonly TextLineCollection lines;
        private readonly int lineOffset;

        private RoslynConverter(string text, int lineOffset)
        {
            lines = SourceText.From(text).Lines;
            this.lineOffset = lineOffset;
        }

        /// <summary>
        /// A file's text gives its usings before the first namespace or type, as UsingStatements holding
        /// the name as an expression; a method body's text gives its statements.
        /// </summary>
        public static BlockStatement ConvertBlock(string text)
        {
            var block = new BlockStatement { StartLocation = new Location(1, 1), EndLocation = EndOf(text) };
            CompilationUnitSyntax unit = SyntaxFactory.ParseCompilationUnit(text);
            if (unit.Usings.Any() || unit.Members.Any(m => m is BaseNamespaceDeclarationSyntax || m is BaseTypeDeclarationSyntax))
            {
                var converter = new RoslynConverter(text, 0);
                foreach (UsingDirectiveSyntax usingDirective in unit.Usings.Where(u => u.Alias == null && u.Name != null))
                    block.AddChild(converter.Place(new UsingStatement(
                        converter.Place(new ExpressionStatement(converter.NameExpression(usingDirective.Name)), usingDirective.Name), null), usingDirective));
                return block;
            }
            // The body is wrapped in braces on lines of their own, so its lines are one below the body's.
            string wrapped = "{\n" + text + "\n}";
            var bodyConverter = new RoslynConverter(wrapped, -1);
            foreach (INode node in bodyConverter.ConvertChildren(SyntaxFactory.ParseStatement(wrapped)))
                block.AddChild(node);
            return block;
        }

        public static Location EndOf(string text)
        {
            TextLineCollection textLines = SourceText.From(text).Lines;
            LinePosition end = textLines.GetLinePosition(text.Length);
            return new Location(end.Character + 1, end.Line + 1);
        }

        private Location ToLocation(int position)
        {
            LinePosition linePosition = lines.GetLinePosition(position);
            return new Location(linePosition.Character + 1, linePosition.Line + 1 + lineOffset);
        }

        /// <summary>
        /// Spans the node's written tokens, so tokens that error recovery supplied (a missing ")") add nothing.
        /// </summary>
        private T Place<T>(T node, SyntaxNode syntax) where T : INode
        {
            node.StartLocation = ToLocation(syntax.GetFirstToken().SpanStart);
            node.EndLocation = ToLocation(syntax.GetLastToken().Span.End);
            return node;
        }

        private INode Convert(SyntaxNode syntax)
        {
            switch (syntax)
            {
                case BlockSyntax _:
                    return Place(Fill(new BlockStatement(), syntax), syntax);
                case ExpressionStatementSyntax statement:
                    return Place(new ExpressionStatement(ConvertExpression(statement.Expression)), syntax);
                case VariableDeclaratorSyntax declarator:
                    return Place(new VariableDeclaration(declarator.Identifier.ValueText, ConvertExpression(declarator.Initializer?.Value)), syntax);
                case InvocationExpressionSyntax invocation:
                    return Place(new InvocationExpression(ConvertExpression(invocation.Expression), ConvertArguments(invocation.ArgumentList)), syntax);
                case ObjectCreationExpressionSyntax creation:
                    var objectCreate = new ObjectCreateExpression(ConvertType(creation.Type), ConvertArguments(creation.ArgumentList));
                    if (creation.Initializer != null)
                        Fill(objectCreate, creation.Initializer);
                    return Place(objectCreate, syntax);
                // Only plain dotted access converts here; pointer member access (p->x) falls
                // through to the generic OtherExpression below, whereas NRefactory 4 has a node of
                // its own for pointer member access.
                case MemberAccessExpressionSyntax memberAccess when memberAccess.IsKind(SyntaxKind.SimpleMemberAccessExpression):
                    return Place(new MemberReferenceExpression(ConvertExpression(memberAccess.Expression), memberAccess.Name.Identifier.ValueText), syntax);
                case SimpleNameSyntax name:
                    return Place(new IdentifierExpression(name.Identifier.ValueText), syntax);
                case LiteralExpressionSyntax literal when !literal.IsKind(SyntaxKind.DefaultLiteralExpression):
                    return Place(new PrimitiveExpression(literal.Token.Value, literal.Token.Text), syntax);
                // Statements and expressions without a case above, such as if-else, loops, binary
                // operators or lambdas, become an OtherStatement or OtherExpression that holds
                // only its converted children, whereas NRefactory's parser gives each such
                // construct its own node type with named parts.
                case StatementSyntax _:
                    return Place(Fill(new OtherStatement(), syntax), syntax);
                case ExpressionSyntax _:
                    return Place(Fill(new OtherExpression(), syntax), syntax);
            }
            return null;
        }

        private Expression ConvertExpression(ExpressionSyntax syntax)
        {
            return syntax == null || syntax.Span.IsEmpty ? null : (Expression)Convert(syntax);
        }

        /// <summary>
        /// The written arguments; an argument that error recovery supplied ("Add(1, ") is left out.
        /// </summary>
        private List<Expression> ConvertArguments(ArgumentListSyntax argumentList)
        {
            if (argumentList == null)
                return new List<Expression>();
            return argumentList.Arguments.Where(a => !a.Expression.Span.IsEmpty).Select(a => ConvertExpression(a.Expression)).ToList();
        }

        private T Fill<T>(T node, SyntaxNode syntax) where T : AbstractNode
        {
            foreach (INode child in ConvertChildren(syntax))
                node.AddChild(child);
            return node;
        }

        /// <summary>
        /// The nodes of the statements and expressions below the syntax, through the parts that have no
        /// node of their own (argument lists, declarations); names written as types are left out.
        /// </summary>
        private IEnumerable<INode> ConvertChildren(SyntaxNode syntax)
        {
            foreach (SyntaxNode child in syntax.ChildNodes())
            {
                // Types written in type-only positions, such as a cast's target, a declaration's
                // type or a typeof argument, add no node, whereas NRefactory's nodes carry such
                // types as TypeReferences.
                if (child.Span.IsEmpty || (child is TypeSyntax && SyntaxFacts.IsInTypeOnlyContext((TypeSyntax)child)))
                    continue;
                INode node = Convert(child);
                if (node != null)
                    yield return node;
                else
                    foreach (INode descendant in ConvertChildren(child))
                        yield return descendant;
            }
        }

        private TypeReference ConvertType(TypeSyntax syntax)
        {
            TypeReference typeReference;
            string keywordType;
            switch (syntax)
            {
                case PredefinedTypeSyntax predefined when keywordTypes.TryGetValue(predefined.Keyword.ValueText, out keywordType):
                    typeReference = new TypeReference(keywordType);
                    break;
                case NameSyntax name:
                    typeReference = new TypeReference(GetName(name));
                    var generic = GetRightmostName(name) as GenericNameSyntax;
                    if (generic != null)
                        typeReference.GenericTypes.AddRange(generic.TypeArgumentList.Arguments.Select(ConvertType));
                    break;
                default:
                    // Array, nullable, pointer and tuple types keep their written text as the type
                    // name, so "int[]" stays "int[]" and "int?" stays "int?", whereas NRefactory
                    // gives System.Int32 with a rank specifier and System.Nullable with a type
                    // argument.
                    typeReference = new TypeReference(syntax.ToString());
                    break;
            }
            typeReference.StartLocation = ToLocation(syntax.SpanStart);
            typeReference.EndLocation = ToLocation(syntax.Span.End);
            return typeReference;
        }

        private static string GetName(NameSyntax name)
        {
            var qualified = name as QualifiedNameSyntax;
            string right = GetRightmostName(name).Identifier.ValueText;
            return qualified == null ? right : GetName(qualified.Left) + "." + right;
        }

        private static SimpleNameSyntax GetRightmostName(NameSyntax name)
        {
            return (name as QualifiedNameSyntax)?.Right ?? (name as AliasQualifiedNameSyntax)?.Name ?? (SimpleNameSyntax)name;
        }

        /// <summary>
        /// A dotted name as NRefactory reads it in expression position: A.B.C is a member reference C on A.B.
        /// </summary>
        private Expression NameExpression(NameSyntax name)
        {
            switch (name)
            {
                case QualifiedNameSyntax qualified:
                    return Place(new MemberReferenceExpression(NameExpression(qualified.Left), qualified.Right.Identifier.ValueText), name);
                case AliasQualifiedNameSyntax aliasQualified:
                    return NameExpression(aliasQualified.Name);
                default:
                    return Place(new IdentifierExpression(((SimpleNameSyntax)name).Identifier.ValueText), name);
            }
        }
    }
}
