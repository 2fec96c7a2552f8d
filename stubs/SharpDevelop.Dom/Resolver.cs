// Stands in for SharpDevelop's Dom (ICSharpCode.SharpDevelop.Dom, .CSharp and .NRefactoryResolver): expression
// results, resolve results, the C# expression finder, the AST-to-Dom converter and the resolver, on Roslyn's
// syntax trees and semantic model.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.NRefactory.Visitors;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;

namespace ICSharpCode.SharpDevelop.Dom
{
    public struct DomRegion
    {
        public DomRegion(int beginLine, int beginColumn) : this()
        {
            BeginLine = beginLine;
            BeginColumn = beginColumn;
        }

        public int BeginLine { get; private set; }
        public int BeginColumn { get; private set; }
    }

    public class ExpressionContext
    {
        public static readonly ExpressionContext Default = new ExpressionContext();
        public static readonly ExpressionContext ObjectCreation = new ExpressionContext();
    }

    public struct ExpressionResult
    {
        public string Expression { get; set; }
        public DomRegion Region { get; set; }
        public ExpressionContext Context { get; set; }
    }

    public class ResolveResult
    {
        public ResolveResult(IClass callingClass, IReturnType resolvedType)
        {
            CallingClass = callingClass;
            ResolvedType = resolvedType;
        }

        public IClass CallingClass { get; private set; }
        public IReturnType ResolvedType { get; private set; }
    }

    public class TypeResolveResult : ResolveResult
    {
        public TypeResolveResult(IClass callingClass, IReturnType resolvedType) : base(callingClass, resolvedType)
        {
        }
    }

    /// <summary>
    /// The methods of one declaring type that share the called name.
    /// </summary>
    public class MethodGroup : List<IMethod>
    {
        public MethodGroup(IEnumerable<IMethod> methods) : base(methods)
        {
        }
    }

    public class MethodGroupResolveResult : ResolveResult
    {
        public MethodGroupResolveResult(IClass callingClass, IList<MethodGroup> methods) : base(callingClass, null)
        {
            Methods = methods;
        }

        public IList<MethodGroup> Methods { get; private set; }
    }

    public class SearchTypeResult
    {
        public SearchTypeResult(IReturnType result)
        {
            Result = result;
        }

        public IReturnType Result { get; private set; }
    }
}

namespace ICSharpCode.SharpDevelop.Dom.CSharp
{
    /// <summary>
    /// Finds the called expression whose argument list opens at an offset: "calc.Add" or "new Foo".
    /// </summary>
    public class CSharpExpressionFinder
    {
        public CSharpExpressionFinder(ParseInformation parseInfo)
        {
        }

        /// <summary>
        /// Unlike SharpDevelop's finder, which reads the expression that ends before the offset,
        /// this one gives an expression only when the token at the offset is the opening
        /// parenthesis of a call's or an object creation's argument list; anything else gives a
        /// null Expression with the default context.
        /// </summary>
        public ExpressionResult FindExpression(string text, int offset)
        {
            SyntaxTree tree = CSharpSyntaxTree.ParseText(text);
            SyntaxToken token = tree.GetRoot().FindToken(offset);
            SyntaxNode call = token.IsKind(SyntaxKind.OpenParenToken) && token.Parent is ArgumentListSyntax ? token.Parent.Parent : null;
            var creation = call as ObjectCreationExpressionSyntax;
            SyntaxNode expression = creation ?? (call is InvocationExpressionSyntax ? ((InvocationExpressionSyntax)call).Expression : null);
            if (expression == null)
                return new ExpressionResult { Context = ExpressionContext.Default };
            LinePosition start = tree.GetLineSpan(expression.Span).StartLinePosition;
            return new ExpressionResult
            {
                Expression = creation != null ? "new " + creation.Type : expression.ToString(),
                Region = new DomRegion(start.Line + 1, start.Character + 1),
                Context = creation != null ? ExpressionContext.ObjectCreation : ExpressionContext.Default
            };
        }
    }
}

namespace ICSharpCode.SharpDevelop.Dom.NRefactoryResolver
{
    /// <summary>
    /// Turns a parsed file into the Dom's compilation unit of a project content.
    /// </summary>
    public class NRefactoryASTConvertVisitor : AbstractAstVisitor
    {
        private readonly IProjectContent projectContent;

        public NRefactoryASTConvertVisitor(IProjectContent projectContent)
        {
            this.projectContent = projectContent;
        }

        public DefaultCompilationUnit Cu { get; private set; }

        /// <summary>
        /// This only wraps the Roslyn syntax tree and reads no classes, usings or members from the
        /// AST, unlike SharpDevelop's converter, which fills the compilation unit with them.
        /// </summary>
        public override object VisitCompilationUnit(CompilationUnit compilationUnit, object data)
        {
            Cu = new DefaultCompilationUnit(projectContent, compilationUnit.SyntaxTree);
            return null;
        }
    }

    /// <summary>
    /// Resolves expressions at a caret in a compilation unit against its project content.
    /// </summary>
    public class NRefactoryResolver
    {
        private DefaultCompilationUnit unit;
        private int caretLine, caretColumn, position;
        private SemanticModel model;
        private RoslynDom dom;

        /// <summary>
        /// The language properties are ignored here and only C# is resolved; SharpDevelop's
        /// resolver uses them to choose between C# and VB.NET.
        /// </summary>
        public NRefactoryResolver(LanguageProperties language)
        {
        }

        public bool Initialize(ParseInformation parseInfo, int caretLine, int caretColumn)
        {
            unit = (DefaultCompilationUnit)parseInfo.MostRecentCompilationUnit;
            this.caretLine = caretLine;
            this.caretColumn = caretColumn;
            model = null;
            return unit != null;
        }

        private SemanticModel Model
        {
            get
            {
                if (model == null)
                {
                    var projectContent = (DefaultProjectContent)unit.ProjectContent;
                    CSharpCompilation compilation = projectContent.GetCompilation(unit);
                    dom = new RoslynDom(projectContent, compilation);
                    model = compilation.GetSemanticModel(unit.SyntaxTree);
                    position = GetOffset(unit.SyntaxTree.GetText(), caretLine, caretColumn);
                }
                return model;
            }
        }

        private IClass CallingClass
        {
            get
            {
                ISymbol symbol = Model.GetEnclosingSymbol(position);
                ITypeSymbol type = symbol as ITypeSymbol ?? (symbol == null ? null : symbol.ContainingType);
                return type == null ? null : new RoslynDom.RoslynClass(dom, type);
            }
        }

        /// <summary>
        /// The file content is ignored here and names are bound by Roslyn's semantic model over the
        /// unit's syntax tree, whereas SharpDevelop's resolver parses that text for the locals of
        /// the current member.
        /// </summary>
        public ResolveResult Resolve(ExpressionResult expressionResult, ParseInformation parseInfo, string fileContent)
        {
            if (expressionResult.Expression == null || !Initialize(parseInfo, expressionResult.Region.BeginLine, expressionResult.Region.BeginColumn))
                return null;
            SemanticModel semanticModel = Model;
            string text = expressionResult.Expression.Trim();
            if (text.StartsWith("new "))
            {
                TypeSyntax typeName = SyntaxFactory.ParseTypeName(text.Substring(4));
                return new TypeResolveResult(CallingClass, dom.ToReturnType(semanticModel.GetSpeculativeTypeInfo(position, typeName, SpeculativeBindingOption.BindAsTypeOrNamespace).Type));
            }
            ExpressionSyntax expression = SyntaxFactory.ParseExpression(text);
            SymbolInfo info = semanticModel.GetSpeculativeSymbolInfo(position, expression, SpeculativeBindingOption.BindAsExpression);
            List<IMethodSymbol> methods = (info.Symbol != null ? new[] { info.Symbol } : info.CandidateSymbols.ToArray()).OfType<IMethodSymbol>().ToList();
            if (methods.Count > 0)
            {
                return new MethodGroupResolveResult(CallingClass, methods.GroupBy(m => m.ContainingType, SymbolEqualityComparer.Default)
                    .Select(g => new MethodGroup(g.Select(m => (IMethod)new RoslynDom.RoslynMethod(dom, m)))).ToList());
            }
            if (info.Symbol is ITypeSymbol)
                return new TypeResolveResult(CallingClass, dom.ToReturnType((ITypeSymbol)info.Symbol));
            IReturnType type = dom.ToReturnType(semanticModel.GetSpeculativeTypeInfo(position, expression, SpeculativeBindingOption.BindAsExpression).Type);
            var local = info.Symbol as ILocalSymbol;
            if (local != null && local.DeclaringSyntaxReferences.Any(r => r.GetSyntax().Parent is VariableDeclarationSyntax && ((VariableDeclarationSyntax)r.GetSyntax().Parent).Type.IsVar))
                type = new InferredReturnType(type);
            return new ResolveResult(CallingClass, type);
        }

        /// <summary>
        /// Looks the type up by name and arity in the scope at the caret (the position only names the reference).
        /// </summary>
        public SearchTypeResult SearchType(string name, int typeParameterCount, ICSharpCode.NRefactory.Location position)
        {
            SemanticModel semanticModel = Model;
            int dot = name.LastIndexOf('.');
            INamespaceOrTypeSymbol container = dot < 0 ? null : semanticModel.GetSpeculativeSymbolInfo(this.position,
                SyntaxFactory.ParseName(name.Substring(0, dot)), SpeculativeBindingOption.BindAsTypeOrNamespace).Symbol as INamespaceOrTypeSymbol;
            INamedTypeSymbol type = semanticModel.LookupNamespacesAndTypes(this.position, container, name.Substring(dot + 1))
                .OfType<INamedTypeSymbol>().FirstOrDefault(t => t.Arity == typeParameterCount);
            return new SearchTypeResult(type == null ? null : dom.ToReturnType(type));
        }

        /// <summary>
        /// The body of the member at the caret, parsed as a block; null outside a member with a body.
        /// </summary>
        public INode ParseCurrentMember(string fileContent)
        {
            SyntaxTree tree = CSharpSyntaxTree.ParseText(fileContent);
            SyntaxToken token = tree.GetRoot().FindToken(GetOffset(tree.GetText(), caretLine, caretColumn));
            BlockSyntax body = token.Parent.AncestorsAndSelf().OfType<BlockSyntax>()
                .FirstOrDefault(b => b.Parent is MemberDeclarationSyntax || b.Parent is AccessorDeclarationSyntax);
            if (body == null)
                return null;
            int start = body.OpenBraceToken.Span.End;
            using (IParser parser = ParserFactory.CreateParser(SupportedLanguage.CSharp, new StringReader(fileContent.Substring(start, body.CloseBraceToken.SpanStart - start))))
            {
                parser.ParseMethodBodies = true;
                return parser.ParseBlock();
            }
        }

        private static int GetOffset(SourceText text, int line, int column)
        {
            TextLine textLine = text.Lines[System.Math.Max(0, System.Math.Min(line, text.Lines.Count) - 1)];
            return System.Math.Min(textLine.Start + System.Math.Max(0, column - 1), text.Length);
        }
    }
}
