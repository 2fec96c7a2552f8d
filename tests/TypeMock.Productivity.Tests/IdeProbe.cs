// Compiled by IdeTests (mcs, -define:IDE_PROBE) into an assembly of its own that devenv's AppDomain loads; not part of
// the tests assembly, whose references (the add-in among them) must stay out of that AppDomain.
#if IDE_PROBE
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TypeMock.Productivity.Tests
{
    /// <summary>
    /// Lives in devenv's AppDomain: writes the registry as start.sh's installer step does, and reads the windows'
    /// state on their UI thread. Touches no type of the add-in, which devenv loads itself from Addins/.
    /// </summary>
    public class IdeProbe : MarshalByRefObject
    {
        readonly StringWriter errors = new StringWriter();
        TextWriter error;

        public override object InitializeLifetimeService() => null;

        public void Install(string installDir, string logDir)
        {
            Console.SetError(error = TextWriter.Synchronized(errors));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\TypeMock\TypeMock.NET"))
            {
                key.SetValue("installDir", installDir);
                key.SetValue("VSLogLevel", "3");
                key.SetValue("VSLogDir", logDir);
            }
            Directory.CreateDirectory(logDir);
        }

        /// <summary>What devenv wrote to its standard error (where it reports an add-in's failures).</summary>
        public string Errors() { lock (error) return errors.ToString(); }

        static Form Main => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text.Contains("Microsoft Visual Studio"));

        static T Ui<T>(Func<T> read)
        {
            Form main = Main;
            if (main == null || !main.IsHandleCreated) return default(T);
            try { return (T)main.Invoke(read); }
            catch (ObjectDisposedException) { return default(T); }
            catch (InvalidOperationException) { return default(T); }
        }

        static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        static IEnumerable<Control> Everything() =>
            Application.OpenForms.Cast<Form>().SelectMany(f => new Control[] { f }.Concat(All(f))).Distinct();

        static TextBox Pane => Everything().OfType<TextBox>().FirstOrDefault(c => c.GetType().Name == "VsTextEditPane" && c.Visible);

        static Form Shown(string kind) => Everything().OfType<Form>().FirstOrDefault(f => f.GetType().Name == kind && f.Visible);

        public string[] Menu() => Ui(() => Main.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text.Replace("&", "")).ToArray());

        public string Text() => Ui(() => Pane?.Text.Replace("\r", ""));

        /// <summary>The tooltip's labels, left to right, while it shows; null while hidden.</summary>
        public string[] Tip() => Ui(() => Shown("ToolTipForm") is Form tip
            ? All(tip).OfType<Label>().Where(l => l.Visible).OrderBy(l => l.PointToScreen(System.Drawing.Point.Empty).X).Select(l => l.Text).ToArray() : null);

        /// <summary>The suggestion list's titles while it shows; null while hidden.</summary>
        public string[] List() => Ui(() => Shown("SuggestionForm") is Form list
            ? All(list).OfType<ListBox>().Single().Items.Cast<object>().Select(i => i.ToString()).ToArray() : null);

        /// <summary>Screen point of the middle of the tree node with the text; null until there.</summary>
        public int[] Node(string text) => Ui(() =>
        {
            var tree = All(Main).OfType<TreeView>().FirstOrDefault();
            var node = tree?.Nodes.Cast<TreeNode>().SelectMany(Nodes).FirstOrDefault(n => n.Text == text);
            if (node == null) return null;
            var point = tree.PointToScreen(new System.Drawing.Point(node.Bounds.X + node.Bounds.Width / 2, node.Bounds.Y + node.Bounds.Height / 2));
            return new[] { point.X, point.Y };
        });

        static IEnumerable<TreeNode> Nodes(TreeNode node) => new[] { node }.Concat(node.Nodes.Cast<TreeNode>().SelectMany(Nodes));

        /// <summary>
        /// Screen point just inside the left edge of the character at the offset into the nth occurrence of the text,
        /// and the character's offset.
        /// </summary>
        public int[] Point(string text, int nth, int offset) => Ui(() =>
        {
            TextBox pane = Pane;
            string all = pane.Text;
            int at = -1;
            for (int i = 0; i < nth; i++) at = all.IndexOf(text, at + 1, StringComparison.Ordinal);
            var point = pane.PointToScreen(pane.GetPositionFromCharIndex(at + offset));
            return new[] { point.X + 2, point.Y + pane.Font.Height / 2, at + offset };
        });

        /// <summary>The caret's offset in the editor pane.</summary>
        public int Caret() => Ui(() => Pane?.SelectionStart ?? -1);

        /// <summary>The project's references as an add-in sees them: paths through the automation model.</summary>
        public string[] References(string project) => Ui(() =>
        {
            object host = Main, dte = host.GetType().GetField("Dte").GetValue(host);
            var dte2 = (EnvDTE80.DTE2)dte.GetType().GetProperty("Proxy").GetValue(dte);
            return dte2.Solution.Projects.Cast<EnvDTE.Project>().Where(p => p.Name == project)
                .SelectMany(p => ((VSLangProj.VSProject)p.Object).References.Cast<VSLangProj.Reference>()).Select(r => r.Path).ToArray();
        });

        public void Close()
        {
            Form main = Main;
            if (main != null) Ui(() => { main.Close(); return 0; });
        }
    }
}
#endif
