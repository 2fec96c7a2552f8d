// A stand-in for Visual Studio's IDE (devenv.exe), not Visual Studio: the document window and its editor pane.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace VisualStudioStandIn
{
    /// <summary>
    /// The editor pane: a multiline, monospaced TextBox whose window class name is reported as
    /// "VsTextEditPane" (its type name). Keys bound to named commands run them.
    /// </summary>
    public class VsTextEditPane : TextBox
    {
        internal Func<Keys, bool> KeyCommand = k => false;

        public VsTextEditPane()
        {
            Multiline = true;
            AcceptsTab = true;
            AcceptsReturn = true;
            WordWrap = false;
            ScrollBars = ScrollBars.Both;
            Font = new Font(FontFamily.GenericMonospace, 10);
            Dock = DockStyle.Fill;
            // No Mono TextBox context menu: its key tracker takes Alt (as in Alt+/) for a mnemonic and runs Undo.
            ContextMenu = null;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return KeyCommand(keyData) || base.ProcessCmdKey(ref msg, keyData);
        }
    }

    /// <summary>
    /// A document window: a direct child of the main window captioned with the file's name; the pane sits three
    /// levels of first children below it (window, frame, view host, pane) as in Visual Studio.
    /// </summary>
    class DocWindow : UserControl
    {
        public readonly VsTextEditPane Pane = new VsTextEditPane();
        public readonly string Path;
        public readonly ProjItem Item;
        public readonly Doc Doc;
        public readonly Win Win;
        public readonly TextView View;

        public DocWindow(Host host, string path, ProjItem item)
        {
            Path = path;
            Item = item;
            Text = System.IO.Path.GetFileName(path);
            Dock = DockStyle.Fill;
            var frame = new Panel { Dock = DockStyle.Fill };
            var viewHost = new Panel { Dock = DockStyle.Fill };
            viewHost.Controls.Add(Pane);
            frame.Controls.Add(viewHost);
            Controls.Add(frame);
            Pane.Text = File.ReadAllText(path);
            Pane.Modified = false;
            Pane.SelectionStart = 0;
            Doc = new Doc(host, this);
            Win = new Win(host, this);
            View = new TextView(this);
            Pane.KeyCommand = keys => keys == (Keys.Control | Keys.S) ? Save() : host.Commands.RunBound(keys, "Text Editor");
            Pane.Enter += (s, e) => host.Activate(this);
        }

        public bool Save()
        {
            File.WriteAllText(Path, Pane.Text);
            Pane.Modified = false;
            return true;
        }

        /// <summary>Inserts at a character offset; a caret at or after it moves with the text.</summary>
        public void InsertAt(int offset, string text)
        {
            int caret = Pane.SelectionStart;
            Replace(offset, 0, text, caret >= offset ? caret + text.Length : caret);
        }

        /// <summary>
        /// Replaces a range and puts the caret at the given offset. The whole text is set again: Mono's TextBox
        /// lays out multi-line insertions through SelectedText wrongly.
        /// </summary>
        public void Replace(int offset, int length, string text, int caret)
        {
            Pane.Text = Pane.Text.Substring(0, offset) + text + Pane.Text.Substring(offset + length);
            Pane.Select(caret, 0);
            Pane.ScrollToCaret();
            Pane.Modified = true;
        }

        /// <summary>Character offset of a 1-based line and column, kept within the line.</summary>
        public int OffsetOf(int line, int column)
        {
            string text = Pane.Text;
            int start = 0;
            for (int l = 1; l < line; l++)
            {
                int next = text.IndexOf('\n', start);
                if (next < 0) break;
                start = next + 1;
            }
            return start + Math.Min(Math.Max(column, 1) - 1, LineLength(text, start));
        }

        public static int LineLength(string text, int start)
        {
            int end = text.IndexOf('\n', start);
            if (end < 0) end = text.Length;
            if (end > start && text[end - 1] == '\r') end--;
            return end - start;
        }

        /// <summary>1-based line and column of a character offset.</summary>
        public (int line, int column) LineColumnOf(int offset)
        {
            string text = Pane.Text;
            offset = Math.Min(Math.Max(offset, 0), text.Length);
            int line = 1, start = 0;
            for (int i = 0; i < offset; i++)
                if (text[i] == '\n') { line++; start = i + 1; }
            return (line, offset - start + 1);
        }

        public int LineCount => Pane.Text.Split('\n').Length;
    }
}
