// A stand-in for Visual Studio's IDE (devenv.exe), not Visual Studio: the root automation object (DTE2, with
// the OLE service provider), its events, named commands with key bindings, the menu bar's command bars and
// the add-in objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;
using Microsoft.VisualStudio.TextManager.Interop;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace VisualStudioStandIn
{
    class Dte : Stand
    {
        readonly Host host;
        readonly TextManager textManager;
        readonly Evts events = new Evts();

        public Dte(Host host) : base(typeof(DTE2), typeof(DTE), typeof(IServiceProvider))
        {
            this.host = host;
            textManager = new TextManager(host);
            MainWindow = new Win(host, null);
            SolutionExplorer = new Win(host, null, host.Tree);
        }

        public Win MainWindow { get; }
        public Win SolutionExplorer { get; }
        public Evts Events => events;
        public Sln Solution => host.Solution;
        public Cmds Commands => host.Commands;
        public Bars CommandBars => host.Bars;
        public Doc ActiveDocument => host.ActiveDocWindow?.Doc;
        public Dte DTE => this;
        public string Name => "Microsoft Visual Studio";
        /// <summary>
        /// The version is fixed here, whereas Visual Studio reports the version of the running IDE.
        /// </summary>
        public string Version => "17.0";

        /// <summary>The window with the keyboard focus: the solution tree, else the active document's.</summary>
        public Win ActiveWindow => host.Tree.Focused ? SolutionExplorer : host.ActiveDocWindow?.Win ?? MainWindow;

        /// <summary>
        /// The command arguments are ignored here, whereas Visual Studio passes them on to the
        /// command.
        /// </summary>
        public void ExecuteCommand(string commandName, string commandArgs)
        {
            var command = host.Commands.Find(commandName);
            if (command == null) throw new COMException("Command \"" + commandName + "\" is not valid.", unchecked((int)0x80004005));
            command.Run();
        }

        /// <summary>
        /// Only the text manager service is offered here and every other service gives
        /// E_NOINTERFACE, whereas Visual Studio provides many more services.
        /// </summary>
        public int QueryService(ref Guid service, ref Guid riid, out IntPtr result)
        {
            result = service == typeof(SVsTextManager).GUID ? Marshal.GetIUnknownForObject(textManager.Proxy) : IntPtr.Zero;
            return result == IntPtr.Zero ? VSConstants.E_NOINTERFACE : VSConstants.S_OK;
        }
    }

    /// <summary>Events (and Events2): one solution-events and one window-events object, as add-ins keep them.</summary>
    class Evts : Stand
    {
        public readonly SlnEvents Solution = new SlnEvents();
        public readonly WinEvents Windows = new WinEvents();
        public Evts() : base(typeof(Events2), typeof(Events)) { }

        public SlnEvents SolutionEvents => Solution;
        /// <summary>
        /// The filter is ignored here, so every caller shares one object that reports every window,
        /// whereas in Visual Studio a filter limits the events to that window.
        /// </summary>
        public WinEvents get_WindowEvents(Win filter) => Windows;
    }

    class SlnEvents : Stand
    {
        public SlnEvents() : base(typeof(SolutionEvents)) { }
        public event _dispSolutionEvents_OpenedEventHandler Opened;
        public event _dispSolutionEvents_BeforeClosingEventHandler BeforeClosing;
        public event _dispSolutionEvents_AfterClosingEventHandler AfterClosing;
        public void RaiseOpened() => Opened?.Invoke();
        public void RaiseBeforeClosing() => BeforeClosing?.Invoke();
        public void RaiseAfterClosing() => AfterClosing?.Invoke();
    }

    class WinEvents : Stand
    {
        public WinEvents() : base(typeof(WindowEvents)) { }
        public event _dispWindowEvents_WindowCreatedEventHandler WindowCreated;
        public event _dispWindowEvents_WindowClosingEventHandler WindowClosing;
        public event _dispWindowEvents_WindowActivatedEventHandler WindowActivated;
        public void RaiseCreated(Win window) => WindowCreated?.Invoke((Window)window.Proxy);
        public void RaiseClosing(Win window) => WindowClosing?.Invoke((Window)window.Proxy);
        public void RaiseActivated(Win gotFocus, Win lostFocus) => WindowActivated?.Invoke((Window)gotFocus.Proxy, (Window)lostFocus?.Proxy);
    }

    /// <summary>The named commands (Commands2) and their key bindings.</summary>
    class Cmds : Stand
    {
        readonly Host host;
        readonly List<Cmd> all = new List<Cmd>();
        public Cmds(Host host) : base(typeof(Commands2), typeof(Commands)) { this.host = host; }

        public int Count => all.Count;
        public System.Collections.IEnumerator GetEnumerator() => all.Select(Out).ToList().GetEnumerator();
        public Cmd Find(string name) => all.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        /// <summary>
        /// The id is ignored and a string index is read only as a command name, whereas Visual
        /// Studio also accepts a command GUID string together with the id.
        /// </summary>
        public Cmd Item(object index, int id) => (index is int i ? all.ElementAtOrDefault(i - 1) : Find((string)index)) ?? throw new ArgumentException("No command " + index);
        public void Remove(Cmd command) => all.Remove(command);

        /// <summary>
        /// The bitmap, context GUIDs, status, style and control type are ignored here, whereas
        /// Visual Studio uses them for the command's icon, initial state and look.
        /// </summary>
        public Cmd AddNamedCommand2(AddInObject addIn, string name, string buttonText, string tooltip, bool msoButton, object bitmap,
                                    ref object[] contextGuids, int status, int style, vsCommandControlType controlType)
        {
            if (Find(addIn.ProgID + "." + name) != null) throw new ArgumentException("Command " + name + " exists");
            var command = new Cmd(this, addIn, addIn.ProgID + "." + name, buttonText, tooltip);
            all.Add(command);
            return command;
        }

        /// <summary>Runs the command bound to the keys in the scope (or globally); true when one ran.</summary>
        public bool RunBound(Keys keys, string scope)
        {
            var command = all.FirstOrDefault(c => c.Shortcuts.Any(b => b.keys == keys && (b.scope == scope || b.scope == "Global")));
            command?.Run();
            return command != null;
        }
    }

    class Cmd : Stand
    {
        readonly Cmds owner;
        readonly AddInObject addIn;
        public readonly List<(string scope, Keys keys)> Shortcuts = new List<(string, Keys)>();
        readonly List<ToolStripItem> controls = new List<ToolStripItem>();
        object[] bindings = new object[0];

        public Cmd(Cmds owner, AddInObject addIn, string name, string buttonText, string tooltip) : base(typeof(Command))
        {
            this.owner = owner;
            this.addIn = addIn;
            Name = name;
            ButtonText = buttonText;
            Tooltip = tooltip;
        }

        public string Name { get; }
        public string LocalizedName => Name;
        public readonly string ButtonText, Tooltip;
        public bool IsAvailable => Status().HasFlag(vsCommandStatus.vsCommandStatusEnabled);

        /// <summary>Bindings as "Scope::Keys" strings, e.g. "Text Editor::Alt+/".</summary>
        public object Bindings
        {
            get => bindings;
            set
            {
                bindings = value as object[] ?? new[] { value };
                Shortcuts.Clear();
                foreach (string binding in bindings)
                {
                    int at = binding.IndexOf("::", StringComparison.Ordinal);
                    Shortcuts.Add((binding.Substring(0, at), ParseKeys(binding.Substring(at + 2))));
                }
            }
        }

        static Keys ParseKeys(string text)
        {
            int split = text.LastIndexOf('+', text.Length - 2);
            var keys = Keys_(text.Substring(split + 1));
            foreach (var modifier in text.Substring(0, Math.Max(split, 0)).Split('+').Where(m => m != ""))
                keys |= modifier == "Ctrl" ? System.Windows.Forms.Keys.Control : (Keys)Enum.Parse(typeof(Keys), modifier, true);
            return keys;
        }

        static Keys Keys_(string key)
        {
            int i = "/?.,;[]\\'-=`".IndexOf(key);
            if (key.Length == 1 && i >= 0)
                return new[] { System.Windows.Forms.Keys.OemQuestion, System.Windows.Forms.Keys.OemQuestion, System.Windows.Forms.Keys.OemPeriod,
                    System.Windows.Forms.Keys.Oemcomma, System.Windows.Forms.Keys.OemSemicolon, System.Windows.Forms.Keys.OemOpenBrackets,
                    System.Windows.Forms.Keys.OemCloseBrackets, System.Windows.Forms.Keys.OemPipe, System.Windows.Forms.Keys.OemQuotes,
                    System.Windows.Forms.Keys.OemMinus, System.Windows.Forms.Keys.Oemplus, System.Windows.Forms.Keys.Oemtilde }[i];
            if (key.Length == 1 && char.IsDigit(key[0])) return System.Windows.Forms.Keys.D0 + (key[0] - '0');
            return (Keys)Enum.Parse(typeof(Keys), key, true);
        }

        vsCommandStatus Status()
        {
            vsCommandStatus status = 0;
            object text = null;
            ((IDTCommandTarget)addIn.Object).QueryStatus(Name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            return status;
        }

        /// <summary>Asks the add-in's QueryStatus, and if enabled calls its Exec with the full name.</summary>
        public void Run()
        {
            if (!IsAvailable) return;
            object varIn = null, varOut = null;
            bool handled = false;
            ((IDTCommandTarget)addIn.Object).Exec(Name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
        }

        /// <summary>Puts a button that runs the command on a command bar, at a 1-based position.</summary>
        public Ctl AddControl(Bar owner, int position)
        {
            var item = new ToolStripMenuItem(ButtonText) { ToolTipText = Tooltip };
            item.Click += (s, e) => Run();
            owner.Insert(position, item);
            controls.Add(item);
            return new Ctl(item, typeof(CommandBarButton));
        }

        public void Delete()
        {
            foreach (var item in controls) item.Owner?.Items.Remove(item);
            owner.Remove(this);
        }
    }

    /// <summary>Command bars: "MenuBar" is the main window's menu strip.</summary>
    class Bars : Stand
    {
        readonly Bar menuBar;
        public Bars(MenuStrip menu) : base(typeof(CommandBars)) { menuBar = new Bar(menu.Items, "MenuBar"); }
        /// <summary>
        /// Only the menu bar exists here, so the count is 1 and any other name or index throws
        /// ArgumentException, whereas Visual Studio has many named command bars.
        /// </summary>
        public int Count => 1;
        public Bar get_Item(object index) => index as string == "MenuBar" || index as int? == 1 ? menuBar : throw new ArgumentException("No command bar " + index);
        public System.Collections.IEnumerator GetEnumerator() => new[] { menuBar.Proxy }.GetEnumerator();
    }

    /// <summary>A command bar over a menu's items; Controls is the same bar as CommandBarControls.</summary>
    class Bar : Stand
    {
        readonly ToolStripItemCollection items;
        readonly BarControls controls;
        public Bar(ToolStripItemCollection items, string name) : base(typeof(CommandBar))
        {
            this.items = items;
            Name = name;
            controls = new BarControls(this);
        }

        public string Name { get; }
        public BarControls Controls => controls;
        public ToolStripItemCollection MenuItems => items;

        public void Insert(int position, ToolStripItem item)
        {
            if (position >= 1 && position <= items.Count) items.Insert(position - 1, item);
            else items.Add(item);
        }
    }

    class BarControls : Stand
    {
        readonly Bar bar;
        public BarControls(Bar bar) : base(typeof(CommandBarControls)) { this.bar = bar; }

        public int Count => bar.MenuItems.Count;
        public System.Collections.IEnumerator GetEnumerator() => bar.MenuItems.Cast<ToolStripItem>().Select(ControlOf).ToList().GetEnumerator();
        public Ctl get_Item(object index) => (Ctl)Stand.In(ControlOf(index is int i ? bar.MenuItems[i - 1] : bar.MenuItems.Cast<ToolStripItem>().First(m => m.Text == (string)index)));

        static object ControlOf(ToolStripItem item) => (item.Tag as Ctl ?? new Ctl(item, item is ToolStripMenuItem m && m.HasDropDownItems ? typeof(CommandBarPopup) : typeof(CommandBarButton))).Proxy;

        /// <summary>Adds a popup (a menu) or a button at the 1-based position Before, or at the end.</summary>
        public Ctl Add(object type, object id, object parameter, object before, object temporary)
        {
            var kind = type is MsoControlType t ? t : MsoControlType.msoControlButton;
            // Only popups and buttons are made here and other control types throw; the id,
            // parameter and temporary arguments are ignored, whereas Visual Studio uses them.
            if (kind != MsoControlType.msoControlPopup && kind != MsoControlType.msoControlButton) throw new NotSupportedException("CommandBarControls.Add(" + kind + ")");
            var item = new ToolStripMenuItem();
            bar.Insert(before is int position ? position : 0, item);
            return new Ctl(item, kind == MsoControlType.msoControlPopup ? typeof(CommandBarPopup) : typeof(CommandBarButton));
        }
    }

    /// <summary>A menu item as a command bar control; a popup's CommandBar holds its drop-down items.</summary>
    class Ctl : Stand
    {
        readonly ToolStripMenuItem item;
        Bar popupBar;

        public Ctl(ToolStripItem item, Type kind) : base(kind, typeof(CommandBarControl))
        {
            this.item = (ToolStripMenuItem)item;
            item.Tag = this;
        }

        public string Caption { get => item.Text; set => item.Text = value; }
        public string TooltipText { get => item.ToolTipText; set => item.ToolTipText = value; }
        public bool Visible { get => item.Visible; set => item.Visible = value; }
        public bool Enabled { get => item.Enabled; set => item.Enabled = value; }
        /// <summary>
        /// The value is only stored and no separator is drawn here, whereas Visual Studio puts a
        /// group divider before the control when this is true.
        /// </summary>
        public bool BeginGroup { get; set; }
        public int Index => item.Owner == null ? 0 : item.Owner.Items.IndexOf(item) + 1;
        public Bar CommandBar => popupBar ?? (popupBar = new Bar(item.DropDownItems, item.Text));
        public BarControls Controls => CommandBar.Controls;
        public void Delete(object temporary) => item.Owner?.Items.Remove(item);
    }

    /// <summary>An add-in as EnvDTE.AddIn: ProgID is its class's full name; Object is the add-in's instance.</summary>
    class AddInObject : Stand
    {
        readonly Host host;
        public AddInObject(Host host, string progId, string name, string description) : base(typeof(AddIn))
        {
            this.host = host;
            ProgID = progId;
            Name = name;
            Description = description;
        }

        public string ProgID { get; }
        public string Name { get; }
        public string Description { get; set; }
        public object Object { get; set; }
        public bool Connected { get; set; }
        public Dte DTE => host.Dte;
    }
}
