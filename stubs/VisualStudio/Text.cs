// A stand-in for Visual Studio's IDE (devenv.exe), not Visual Studio: documents, windows, text and the text
// manager's views, as the automation model shows them.
using System;
using System.Drawing;
using EnvDTE;
using Microsoft.VisualStudio.TextManager.Interop;
using POINT = Microsoft.VisualStudio.OLE.Interop.POINT;

namespace VisualStudioStandIn
{
    /// <summary>An open document (Document) and its text (the TextDocument it gives as Object("TextDocument")).</summary>
    class Doc : Stand
    {
        readonly Host host;
        public readonly DocWindow Window;
        public readonly TextDoc Text;

        public Doc(Host host, DocWindow window) : base(typeof(Document))
        {
            this.host = host;
            Window = window;
            Text = new TextDoc(this);
        }

        public string FullName => Window.Path;
        public string Name => Window.Text;
        public ProjItem ProjectItem => Window.Item;
        public Sel Selection => new Sel(this);
        public bool Saved => !Window.Pane.Modified;
        public Win ActiveWindow => Window.Win;
        public Dte DTE => host.Dte;

        public object Object(string modelKind)
        {
            if (modelKind != "TextDocument") throw new NotSupportedException("Document.Object(\"" + modelKind + "\")");
            return Text;
        }

        /// <summary>
        /// The file name is ignored and the result is always vsSaveSucceeded, whereas Visual
        /// Studio's Document.Save saves the document under the name passed when one is given.
        /// </summary>
        public vsSaveStatus Save(string fileName) { Window.Save(); return vsSaveStatus.vsSaveSucceeded; }
    }

    class TextDoc : Stand
    {
        public readonly Doc Doc;
        public TextDoc(Doc doc) : base(typeof(TextDocument)) { Doc = doc; }

        public Doc Parent => Doc;
        public Pt StartPoint => new Pt(Doc, 1, 1, typeof(TextPoint));
        public Pt EndPoint => Pt.AtOffset(Doc, Doc.Window.Pane.TextLength, typeof(TextPoint));
        public Pt CreateEditPoint(Pt point) => point == null ? new Pt(Doc, 1, 1, typeof(EditPoint)) : point.CreateEditPoint();
        public Sel Selection => new Sel(Doc);
    }

    /// <summary>The caret and selection of a document's pane.</summary>
    class Sel : Stand
    {
        readonly Doc doc;
        public Sel(Doc doc) : base(typeof(TextSelection)) { this.doc = doc; }

        VsTextEditPane Pane => doc.Window.Pane;
        public TextDoc Parent => doc.Text;
        public Pt ActivePoint => Pt.AtOffset(doc, Pane.SelectionStart + Pane.SelectionLength, typeof(VirtualPoint));
        public Pt AnchorPoint => Pt.AtOffset(doc, Pane.SelectionStart, typeof(VirtualPoint));
        public int CurrentLine => ActivePoint.Line;
        public int CurrentColumn => ActivePoint.LineCharOffset;
        public string Text => Pane.SelectedText;

        public void MoveToLineAndOffset(int line, int offset, bool extend)
        {
            int target = doc.Window.OffsetOf(line, offset);
            int anchor = Pane.SelectionStart;
            if (extend && target >= anchor) Pane.Select(anchor, target - anchor);
            else Pane.Select(target, 0);
            Pane.ScrollToCaret();
        }

        /// <summary>Replaces the selection with the text; the caret ends after it (vsInsertFlagsCollapseToEnd).</summary>
        public void Insert(string text, int flags)
        {
            // The flags argument is ignored, so the caret always ends after the inserted text;
            // Visual Studio's TextSelection.Insert follows the vsInsertFlags passed, for example
            // keeping the new text selected with vsInsertFlagsContainNewText.
            doc.Window.Replace(Pane.SelectionStart, Pane.SelectionLength, text, Pane.SelectionStart + text.Length);
        }
    }

    /// <summary>A text, edit or virtual point: a 1-based line and column of a document.</summary>
    class Pt : Stand
    {
        readonly Doc doc;
        public int Line { get; private set; }
        public int LineCharOffset { get; private set; }

        public Pt(Doc doc, int line, int column, Type kind) : base(kind == typeof(TextPoint) ? new[] { kind } : new[] { kind, typeof(TextPoint) })
        {
            this.doc = doc;
            Line = line;
            LineCharOffset = column;
        }

        public static Pt AtOffset(Doc doc, int offset, Type kind)
        {
            var (line, column) = doc.Window.LineColumnOf(offset);
            return new Pt(doc, line, column, kind);
        }

        int Offset => doc.Window.OffsetOf(Line, LineCharOffset);
        public TextDoc Parent => doc.Text;
        public int AbsoluteCharOffset => doc.Window.Pane.Text.Substring(0, Offset).Replace("\r\n", "\n").Length + 1;
        public int LineLength => DocWindow.LineLength(doc.Window.Pane.Text, Offset - LineCharOffset + 1);
        public bool AtStartOfDocument => Offset == 0;
        public bool AtEndOfDocument => Offset == doc.Window.Pane.TextLength;

        /// <summary>Display column: tabs count to the next multiple of 4, as the editor shows them.</summary>
        public int DisplayColumn
        {
            get
            {
                string text = doc.Window.Pane.Text;
                int start = Offset - LineCharOffset + 1, column = 0;
                for (int i = start; i < Offset; i++) column = text[i] == '\t' ? (column / 4 + 1) * 4 : column + 1;
                return column + 1;
            }
        }

        public int VirtualDisplayColumn => DisplayColumn;
        public int VirtualCharOffset => LineCharOffset;
        public Pt CreateEditPoint() => new Pt(doc, Line, LineCharOffset, typeof(EditPoint));
        public CodeModel.Element get_CodeElement(vsCMElement scope) => CodeModel.ElementAt(doc, Offset, scope);

        public string GetText(object pointOrCount)
        {
            int from = Offset, to = pointOrCount is Pt p ? p.Offset : Math.Min(from + (int)pointOrCount, doc.Window.Pane.TextLength);
            return doc.Window.Pane.Text.Substring(Math.Min(from, to), Math.Abs(to - from));
        }

        /// <summary>Inserts at this point, which then moves to the end of the inserted text.</summary>
        public void Insert(string text)
        {
            int offset = Offset;
            doc.Window.InsertAt(offset, text);
            (Line, LineCharOffset) = doc.Window.LineColumnOf(offset + text.Length);
        }

        public void MoveToLineAndOffset(int line, int offset) => (Line, LineCharOffset) = doc.Window.LineColumnOf(doc.Window.OffsetOf(line, offset));
        public void StartOfDocument() => (Line, LineCharOffset) = (1, 1);
        public void EndOfDocument() => (Line, LineCharOffset) = doc.Window.LineColumnOf(doc.Window.Pane.TextLength);
        public void StartOfLine() => LineCharOffset = 1;
        public void EndOfLine() => LineCharOffset = LineLength + 1;
    }

    /// <summary>A window: the main window, or a document window whose Object is its TextWindow.</summary>
    class Win : Stand
    {
        readonly Host host;
        readonly DocWindow docWindow;
        readonly System.Windows.Forms.Control control;
        readonly TextWin textWindow;

        public Win(Host host, DocWindow docWindow, System.Windows.Forms.Control control = null) : base(typeof(Window))
        {
            this.host = host;
            this.docWindow = docWindow;
            this.control = control ?? (System.Windows.Forms.Control)docWindow ?? host;
            if (docWindow != null) textWindow = new TextWin(this, docWindow);
        }

        public string Caption => control.Text;
        public IntPtr HWnd => control.Handle;
        public object Object => textWindow;
        public Doc Document => docWindow?.Doc;
        public int Height => control.Height;
        public int Width => control.Width;
        public int Left => control.PointToScreen(Point.Empty).X;
        public int Top => control.PointToScreen(Point.Empty).Y;
        public bool Visible => control.Visible;
        public Dte DTE => host.Dte;
        public void Activate() { if (docWindow != null) host.Activate(docWindow); }
        /// <summary>
        /// The saveChanges argument is ignored here, whereas Visual Studio's Window.Close saves,
        /// discards or prompts as that vsSaveChanges value asks.
        /// </summary>
        public void Close(vsSaveChanges saveChanges) { if (docWindow != null) host.CloseDocument(docWindow); }
    }

    class TextWin : Stand
    {
        readonly Win parent;
        readonly DocWindow docWindow;
        public TextWin(Win parent, DocWindow docWindow) : base(typeof(TextWindow)) { this.parent = parent; this.docWindow = docWindow; }
        public Win Parent => parent;
        public Sel Selection => new Sel(docWindow.Doc);
    }

    /// <summary>The text manager service (SVsTextManager): its active view is the active document's.</summary>
    class TextManager : Stand
    {
        readonly Host host;
        public TextManager(Host host) : base(typeof(IVsTextManager)) { this.host = host; }

        public int GetActiveView(int mustHaveFocus, IVsTextBuffer buffer, out IVsTextView view)
        {
            // Both mustHaveFocus and buffer are ignored, whereas Visual Studio's GetActiveView,
            // given a non-null buffer, returns only a view of that buffer.
            view = (IVsTextView)host.ActiveDocWindow?.View.Proxy;
            return view == null ? VSConstants.E_FAIL : VSConstants.S_OK;
        }
    }

    /// <summary>A view of a document: pixel points in the pane's client area, 0-based lines and columns.</summary>
    class TextView : Stand
    {
        readonly DocWindow window;
        public TextView(DocWindow window) : base(typeof(IVsTextView)) { this.window = window; }

        public int GetLineHeight(out int height)
        {
            height = window.Pane.Font.Height;
            return VSConstants.S_OK;
        }

        public int GetPointOfLineColumn(int line, int column, POINT[] point)
        {
            var pane = window.Pane;
            int lastLine = window.LineCount - 1, onLine = Math.Min(line, lastLine);
            int lineStart = window.OffsetOf(onLine + 1, 1);
            int inLine = Math.Min(column, DocWindow.LineLength(pane.Text, lineStart));
            Point p = pane.GetPositionFromCharIndex(lineStart + inLine);
            int charWidth = System.Windows.Forms.TextRenderer.MeasureText("MM", pane.Font).Width -
                            System.Windows.Forms.TextRenderer.MeasureText("M", pane.Font).Width;
            point[0].x = p.X + (column - inLine) * charWidth;
            point[0].y = p.Y + (line - onLine) * pane.Font.Height;
            return VSConstants.S_OK;
        }

        public int GetCaretPos(out int line, out int column)
        {
            (line, column) = window.LineColumnOf(window.Pane.SelectionStart);
            line--; column--;
            return VSConstants.S_OK;
        }
    }

    static class VSConstants
    {
        public const int S_OK = 0, E_FAIL = unchecked((int)0x80004005), E_NOINTERFACE = unchecked((int)0x80004002);
    }
}
