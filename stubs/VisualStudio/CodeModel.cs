// A stand-in for Visual Studio's IDE (devenv.exe), not Visual Studio: the code model at a point of a document
// (the function there with its attributes as written, its points, its class and namespace), read with Roslyn
// from the document's current text.
using System;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace VisualStudioStandIn
{
    static class CodeModel
    {
        /// <summary>The innermost element of the given kind that holds the offset, or null.</summary>
        public static Element ElementAt(Doc doc, int offset, vsCMElement scope)
        {
            var root = CSharpSyntaxTree.ParseText(doc.Window.Pane.Text).GetRoot();
            var token = root.FindToken(Math.Min(offset, root.FullSpan.End));
            foreach (var node in token.Parent.AncestorsAndSelf().Where(n => n.Span.Start <= offset && offset <= n.Span.End))
            {
                if (scope == vsCMElement.vsCMElementFunction && node is BaseMethodDeclarationSyntax method) return new Function(doc, method);
                if (scope == vsCMElement.vsCMElementClass && node is ClassDeclarationSyntax type) return new Class(doc, type);
                // Any scope other than function or class throws here, on the first node that holds
                // the offset, whereas Visual Studio's TextPoint.CodeElement also answers other
                // kinds such as namespaces.
                if (scope != vsCMElement.vsCMElementFunction && scope != vsCMElement.vsCMElementClass)
                    throw new NotSupportedException("TextPoint.CodeElement[" + scope + "]");
            }
            return null;
        }

        /// <summary>A code element over a syntax node; its points are taken when it is made.</summary>
        public abstract class Element : Stand
        {
            protected readonly Doc Doc;
            protected readonly SyntaxNode Node;

            protected Element(Doc doc, SyntaxNode node, params Type[] kinds) : base(kinds.Concat(new[] { typeof(CodeElement) }).ToArray())
            {
                Doc = doc;
                Node = node;
            }

            public abstract string Name { get; }
            public virtual string FullName => Name;
            public ProjItem ProjectItem => Doc.ProjectItem;
            protected Pt At(int offset) => Pt.AtOffset(Doc, offset, typeof(TextPoint));
            public Pt StartPoint => At(Node.SpanStart);
            public Pt EndPoint => At(Node.Span.End);
            public virtual Pt GetStartPoint(vsCMPart part) => part == vsCMPart.vsCMPartWholeWithAttributes || part == vsCMPart.vsCMPartWhole ? StartPoint : throw new NotSupportedException("GetStartPoint(" + part + ")");
            public virtual Pt GetEndPoint(vsCMPart part) => part == vsCMPart.vsCMPartWholeWithAttributes || part == vsCMPart.vsCMPartWhole ? EndPoint : throw new NotSupportedException("GetEndPoint(" + part + ")");

            protected static Element Container(Doc doc, SyntaxNode node)
            {
                var parent = node.Parent;
                if (parent is ClassDeclarationSyntax c) return new Class(doc, c);
                if (parent is BaseNamespaceDeclarationSyntax n) return new Namespace(doc, n);
                return null;
            }
        }

        public class Function : Element
        {
            readonly BaseMethodDeclarationSyntax method;
            public Function(Doc doc, BaseMethodDeclarationSyntax method) : base(doc, method, typeof(CodeFunction2), typeof(CodeFunction)) { this.method = method; }

            public override string Name => method is MethodDeclarationSyntax m ? m.Identifier.Text : method is ConstructorDeclarationSyntax c ? c.Identifier.Text : method.Kind().ToString();
            public override string FullName => Parent is Class c ? c.FullName + "." + Name : Name;
            public vsCMElement Kind => vsCMElement.vsCMElementFunction;
            public Element Parent => Container(Doc, method);

            public Items<Attribute> Attributes => new Items<Attribute>(typeof(CodeElements),
                () => method.AttributeLists.SelectMany(l => l.Attributes).Select(a => new Attribute(Doc, a)), a => a.Name);

            /// <summary>The body starts at column 1 of the line after its opening brace and ends at the closing brace.</summary>
            public override Pt GetStartPoint(vsCMPart part)
            {
                if (part == vsCMPart.vsCMPartBody) return new Pt(Doc, At(method.Body.OpenBraceToken.SpanStart).Line + 1, 1, typeof(TextPoint));
                if (part == vsCMPart.vsCMPartWhole && method.AttributeLists.Any()) return At(method.AttributeLists.Last().GetLastToken().GetNextToken().SpanStart);
                return base.GetStartPoint(part);
            }

            public override Pt GetEndPoint(vsCMPart part) => part == vsCMPart.vsCMPartBody ? At(method.Body.CloseBraceToken.SpanStart) : base.GetEndPoint(part);
        }

        public class Attribute : Element
        {
            readonly AttributeSyntax attribute;
            public Attribute(Doc doc, AttributeSyntax attribute) : base(doc, attribute, typeof(CodeAttribute2), typeof(CodeAttribute)) { this.attribute = attribute; }
            public override string Name => attribute.Name.ToString();
            public string Value => attribute.ArgumentList == null ? "" : string.Join(", ", attribute.ArgumentList.Arguments);
        }

        public class Class : Element
        {
            readonly ClassDeclarationSyntax type;
            public Class(Doc doc, ClassDeclarationSyntax type) : base(doc, type, typeof(CodeClass2), typeof(CodeClass)) { this.type = type; }
            public override string Name => type.Identifier.Text;
            public override string FullName => Parent == null ? Name : Parent.FullName + "." + Name;
            public Element Parent => Container(Doc, type);

            /// <summary>The namespace that holds the class, through any classes it is nested in; null in the global namespace.</summary>
            public Namespace Namespace => type.Ancestors().OfType<BaseNamespaceDeclarationSyntax>().Select(n => new Namespace(Doc, n)).FirstOrDefault();
        }

        public class Namespace : Element
        {
            readonly BaseNamespaceDeclarationSyntax ns;
            public Namespace(Doc doc, BaseNamespaceDeclarationSyntax ns) : base(doc, ns, typeof(CodeNamespace)) { this.ns = ns; }
            public override string Name => ns.Name.ToString();
            public override string FullName => string.Join(".", ns.AncestorsAndSelf().OfType<BaseNamespaceDeclarationSyntax>().Reverse().Select(n => n.Name.ToString()));
        }
    }
}
