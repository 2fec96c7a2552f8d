// A stand-in for Visual Studio's IDE (devenv.exe), not Visual Studio: the main window (menu bar, solution
// files, document windows), opening and closing solutions, and loading the add-ins named by Addins/*.AddIn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using EnvDTE;
using Extensibility;

namespace VisualStudioStandIn
{
    class Host : Form
    {
        public readonly TreeView Tree = new TreeView { Dock = DockStyle.Left, Width = 220, Text = "Solution Explorer" };
        readonly MenuStrip menu = new MenuStrip();
        readonly List<DocWindow> documents = new List<DocWindow>();
        readonly List<(IDTExtensibility2 addIn, AddInObject info)> addIns = new List<(IDTExtensibility2, AddInObject)>();
        public readonly Sln Solution;
        public readonly Cmds Commands;
        public readonly Bars Bars;
        public readonly Dte Dte;
        public DocWindow ActiveDocWindow { get; private set; }

        public Host()
        {
            Text = "Microsoft Visual Studio (stand-in)";
            Width = 1000;
            Height = 700;
            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&Open Solution...", null, (s, e) => ChooseSolution());
            file.DropDownItems.Add("&Close Solution", null, (s, e) => CloseSolution());
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            menu.Items.Add(file);
            Tree.NodeMouseDoubleClick += (s, e) => { if (e.Node.Tag is ProjItem item) OpenDocument(item); };
            Tree.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter && Tree.SelectedNode?.Tag is ProjItem item) OpenDocument(item); };
            Controls.Add(Tree);
            Controls.Add(menu);
            MainMenuStrip = menu;
            Stand.UiThread = this;
            Solution = new Sln(this);
            Commands = new Cmds(this);
            Bars = new Bars(menu);
            Dte = new Dte(this);
        }

        public DocWindow DocumentOf(string path) => documents.FirstOrDefault(d => string.Equals(d.Path, path, StringComparison.OrdinalIgnoreCase));

        public void OpenSolution(string path)
        {
            if (Solution.IsOpen) CloseSolution();
            Solution.Open(path);
            var root = Tree.Nodes.Add("Solution '" + Path.GetFileNameWithoutExtension(path) + "'");
            foreach (var project in Solution.All)
            {
                var node = root.Nodes.Add(project.Name);
                foreach (var item in project.Items)
                    node.Nodes.Add(new TreeNode(item.Path.Substring(Path.GetDirectoryName(project.FullName).Length + 1)) { Tag = item });
            }
            Tree.ExpandAll();
            Dte.Events.Solution.RaiseOpened();
        }

        void ChooseSolution()
        {
            using (var dialog = new OpenFileDialog { Filter = "Solution files (*.sln)|*.sln" })
                if (dialog.ShowDialog(this) == DialogResult.OK) OpenSolution(dialog.FileName);
        }

        public void CloseSolution()
        {
            if (!Solution.IsOpen) return;
            Dte.Events.Solution.RaiseBeforeClosing();
            foreach (var document in documents.ToList()) CloseDocument(document);
            Tree.Nodes.Clear();
            Solution.Close();
            Dte.Events.Solution.RaiseAfterClosing();
        }

        /// <summary>Opens the item's file in a document window (or shows the open one) and focuses its pane.</summary>
        public DocWindow OpenDocument(ProjItem item)
        {
            var window = DocumentOf(item.Path);
            if (window == null)
            {
                window = new DocWindow(this, item.Path, item);
                documents.Add(window);
                Controls.Add(window);
                window.BringToFront();
                Activate(window);
                Dte.Events.Windows.RaiseCreated(window.Win);
            }
            Activate(window);
            window.Pane.Focus();
            return window;
        }

        public void Activate(DocWindow window)
        {
            if (ActiveDocWindow == window) return;
            var previous = ActiveDocWindow;
            ActiveDocWindow = window;
            foreach (var document in documents) document.Visible = document == window;
            window.BringToFront();
            Text = window.Text + " - Microsoft Visual Studio (stand-in)";
            Dte.Events.Windows.RaiseActivated(window.Win, previous?.Win);
        }

        /// <summary>
        /// Unlike Visual Studio, which asks whether to save a modified document before its window
        /// closes, this closes the window at once, and any unsaved text in the pane is lost, also
        /// when the whole solution closes.
        /// </summary>
        public void CloseDocument(DocWindow window)
        {
            Dte.Events.Windows.RaiseClosing(window.Win);
            documents.Remove(window);
            Controls.Remove(window);
            NativeWindows.ReleaseAdopted(window);
            window.Dispose();
            if (ActiveDocWindow == window)
            {
                ActiveDocWindow = null;
                if (documents.Count > 0) Activate(documents.Last());
            }
        }

        /// <summary>Loads each add-in named by an .AddIn file in the Addins folder and connects it as at startup.</summary>
        void LoadAddIns()
        {
            XNamespace ns = "http://schemas.microsoft.com/AutomationExtensibility";
            // Only the Addins folder beside this program is searched, unlike Visual Studio, which
            // looks through the add-in folders listed in its options.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Addins");
            if (!Directory.Exists(folder)) return;
            foreach (string file in Directory.GetFiles(folder, "*.AddIn"))
            {
                try
                {
                    var addin = XDocument.Parse(File.ReadAllText(file)).Root.Element(ns + "Addin");
                    string className = addin.Element(ns + "FullClassName").Value;
                    string behavior = addin.Element(ns + "LoadBehavior")?.Value;
                    // An add-in whose LoadBehavior has the low bit clear is skipped, and one with
                    // no LoadBehavior is loaded; other settings of the .AddIn file, such as
                    // whether it is safe from the command line, are not read.
                    if (behavior != null && (int.Parse(behavior) & 1) == 0) continue;
                    // The Assembly value works here only as a path, relative to the .AddIn file or
                    // absolute; Visual Studio also accepts an assembly name.
                    string assembly = Path.Combine(Path.GetDirectoryName(file), addin.Element(ns + "Assembly").Value.Replace('\\', '/'));
                    var instance = (IDTExtensibility2)Assembly.LoadFrom(assembly).GetType(className, true).GetConstructor(Type.EmptyTypes).Invoke(null);
                    var info = new AddInObject(this, className, addin.Element(ns + "FriendlyName")?.Value ?? className,
                                               addin.Element(ns + "Description")?.Value ?? "") { Object = instance };
                    Array custom = new object[0];
                    instance.OnConnection(Dte.Proxy, ext_ConnectMode.ext_cm_Startup, info.Proxy, ref custom);
                    info.Connected = true;
                    addIns.Add((instance, info));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("The add-in of " + file + " failed to load: " + e);
                }
            }
            foreach (var (addIn, info) in addIns)
            {
                Array custom = new object[0];
                Call(() => addIn.OnStartupComplete(ref custom), info);
            }
        }

        static void Call(Action call, AddInObject info)
        {
            try { call(); }
            catch (Exception e) { Console.Error.WriteLine("The add-in " + info.ProgID + " failed: " + e); }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            foreach (var (addIn, info) in addIns)
            {
                Array custom = new object[0];
                Call(() => addIn.OnBeginShutdown(ref custom), info);
            }
            foreach (var (addIn, info) in addIns)
            {
                Array custom = new object[0];
                Call(() => addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom), info);
                info.Connected = false;
            }
            addIns.Clear();
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.ThreadException += (s, e) => Console.Error.WriteLine(e.Exception);
            var host = new Host();
            NativeWindows.Register(host);
            host.Shown += (s, e) =>
            {
                host.LoadAddIns();
                if (args.Length > 0) host.OpenSolution(args[0]);
            };
            Application.Run(host);
        }
    }
}
