/*
 * Drives the add-in end to end. The first fixture builds, once per test run, a temporary layout
 * with devenv, the add-in, the plug-in, the sample solution and the compiled probe. Each test then
 * copies the sample solution to its own folder, starts devenv on it in a separate AppDomain on an
 * STA thread, and waits until the solution tree lists the test file. Tests click and press keys
 * through xdotool, then poll the windows' state through Ide, which calls the probe by reflection;
 * Until fails a wait after 20 seconds. Dispose closes devenv and deletes the test's folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

// The IDE tests drive windows through the one X display and keyboard; the other tests write the same registry key.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TypeMock.Productivity.Tests
{
    /// <summary>
    /// The add-in as a user meets it: devenv.exe (the IDE's stand-in) runs from an install laid out as start.sh lays it
    /// out (the add-in in Addins/ beside devenv.exe, the plug-in in the install folder's Extensions/, installDir and
    /// the tracing values in Mono's registry), in an AppDomain of its own whose base is devenv's folder, on the sample
    /// solution. Input is real X events from xdotool; the windows' state is read through a probe in that AppDomain.
    /// </summary>
    public class IdeTests : IDisposable
    {
        /// <summary>
        /// Offsets of Length - 1 land on the closing parenthesis. For "service.Place(1, )", of
        /// length 18, offset 17 is ')', so the click puts the caret just before it, inside the
        /// argument list.
        /// </summary>
        const string Test = "OrderServiceTests.cs", PlaceCall = "service.Place(1, )", ShipCall = "service.Ship()";
        /// <summary>
        /// Static and lazy, so Install runs once per test process, on the first constructor, and
        /// every test shares its layout.
        /// </summary>
        static readonly Lazy<string> Layout = new Lazy<string>(Install);
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own sample copy and log
        /// folder.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "ide-" + Guid.NewGuid().ToString("N"));
        readonly AppDomain domain;
        readonly Ide ide;
        readonly Thread ui;

        public IdeTests()
        {
            // The add-in edits the opened test file, so each test works on a fresh copy and the
            // shared layout's sample stays unchanged.
            Copy(Path.Combine(Layout.Value, "shop"), Path.Combine(root, "shop"));
            string devenv = Path.Combine(Layout.Value, "devenv", "devenv.exe");
            // With devenv's folder as base and its .config applied, assemblies devenv loads by
            // name resolve from beside devenv.exe.
            domain = AppDomain.CreateDomain("devenv", null, new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(devenv), ConfigurationFile = devenv + ".config",
            });
            string probe = Path.Combine(Layout.Value, "IdeProbe.dll");
            // Loading the probe's assembly here too lets the proxy unwrapped from devenv's domain
            // carry its real type, so Ide can find its methods by reflection.
            Assembly.LoadFrom(probe);
            ide = new Ide(domain.CreateInstanceFromAndUnwrap(probe, "TypeMock.Productivity.Tests.IdeProbe"));
            // Runs before devenv starts, so the registry values are present and the redirected
            // standard error captures all devenv writes.
            ide.Install(Path.Combine(Layout.Value, "install"), Path.Combine(root, "logs"));
            // ExecuteAssembly returns only when devenv exits, hence a thread of its own. It is a
            // background thread, so a devenv that never exits does not keep the test process
            // alive.
            ui = new Thread(() => domain.ExecuteAssembly(devenv, new[] { Path.Combine(root, "shop", "Shop.sln") })) { IsBackground = true };
            // Windows Forms needs a single-threaded apartment on the thread that runs its message
            // loop.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Node stays null until the main window's handle exists and the tree shows the file.
            Until(() => ide.Node(Test) != null, "the solution open in the IDE");
        }

        public void Dispose()
        {
            ide.Close();
            // Waits at most 20 seconds and does not assert, so Dispose itself never fails a test.
            ui.Join(TimeSpan.FromSeconds(20));
            // A failed delete is ignored, so cleanup never fails a test.
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        [Fact]
        public void LoadsWithRootMenuAndAltSlashCommandAndTraces()
        {
            Assert.Contains("Typemock", ide.Menu());

            Open(Test);
            ShowTip(PlaceCall, PlaceCall.Length - 1);
            // Place has a single ILogger overload, so Alt+/ inserts the one suggestion directly
            // with no list.
            Key("alt+slash");
            Until(() => ide.Text().Contains("service.Place(1, fakeILogger);"), "Alt+/ running the add-in's command");

            ide.Close();
            // Errors is read only after devenv has exited, so it holds everything devenv wrote.
            Assert.True(ui.Join(TimeSpan.FromSeconds(20)), "devenv closes");
            Assert.DoesNotContain("failed", ide.Errors());
            // Tracing: with VSLogLevel set, the trace lands in VSLogDir.
            string log = Directory.GetFiles(Path.Combine(root, "logs"), "Typhoon-*.log").Single();
            Assert.Contains("Synchronizing project Shop.Tests", File.ReadAllText(log));
        }

        [Fact]
        public void TooltipShowsTheSuggestionInTestMethodsOnly()
        {
            Open(Test);
            ShowTip(PlaceCall, PlaceCall.Length - 1);
            // The tip's labels in screen order, left to right: the suggestion's title, then its
            // shortcut.
            Assert.Equal(new[] { "Fake ILogger", "Alt+/" }, ide.Tip());

            // The second occurrence of the call is in NotATest, which has no [Test].
            Caret(ShipCall, ShipCall.Length - 1, 2);
            Until(() => ide.Tip() == null, "the tooltip hidden outside test methods", () => ide.Tip());
            // After the tip hides, a second check a second later catches a tip that shows again
            // late.
            Thread.Sleep(1000);
            Assert.Null(ide.Tip());

            ShowTip(ShipCall, ShipCall.Length - 1);
            // Ship has ILogger and Clock overloads, so the tip's title becomes Generate Argument.
            Assert.Equal(new[] { "Generate Argument", "Alt+/" }, ide.Tip());
        }

        [Fact]
        public void AltSlashWithSeveralSuggestionsOpensTheListWhereEnterInsertsAndEscapeCloses()
        {
            Open(Test);
            string before = ide.Text();
            ShowTip(ShipCall, ShipCall.Length - 1);
            Key("alt+slash");
            Until(() => ide.List() != null, "the suggestion list");
            // Sorted so the check does not depend on the list's own order.
            Assert.Equal(new[] { "Fake Clock", "Fake ILogger" }, ide.List().OrderBy(t => t));
            Key("Escape");
            Until(() => ide.List() == null, "Escape closing the list");
            Assert.Equal(before, ide.Text());

            Key("alt+slash");
            Until(() => ide.List() != null, "the list again");
            // The test takes the list to start on its first entry, so Down selects the second
            // entry, whose type is read here. "Fake ILogger", for example, gives ILogger.
            string chosen = ide.List()[1].Substring("Fake ".Length);
            Key("Down");
            Key("Return");
            // Waits for both the list closing and the text changing, so the assertions below see
            // the insertion.
            Until(() => ide.List() == null && ide.Text() != before, "Enter inserting the chosen suggestion");
            // For ILogger this expects "service.Ship(fakeILogger);" and "ILogger fakeILogger =
            // Isolate.Fake.Instance<ILogger>();".
            Assert.Contains($"service.Ship(fake{chosen});", ide.Text());
            Assert.Contains($"{chosen} fake{chosen} = Isolate.Fake.Instance<{chosen}>();", ide.Text());
        }

        [Fact]
        public void AltSlashInsertsTheSuggestionAndAddsTheReferences()
        {
            Open(Test);
            ShowTip(PlaceCall, PlaceCall.Length - 1);
            Key("alt+slash");
            Until(() => ide.Text().Contains("fakeILogger);"), "the suggestion inserted");

            // Lines are trimmed, so indentation chosen by the editor does not matter to the index
            // lookups below.
            var lines = ide.Text().Split('\n').Select(l => l.Trim()).ToList();
            int ns = lines.IndexOf("namespace Shop.Tests"), method = lines.IndexOf("public void PlacesAnOrder()");
            Assert.Equal(new[] { "using NUnit.Framework;", "using Shop;", "using TypeMock.ArrangeActAssert;" },
                         lines.Take(ns).Where(l => l.Length > 0).OrderBy(l => l));
            // The two lines above the method's signature are its attributes, in either order.
            Assert.Equal(new[] { "[Isolated]", "[Test]" }, lines.Skip(method - 2).Take(2).OrderBy(l => l));
            // [Isolated] appears exactly once in the file, so ShipsAnOrder gets none.
            Assert.Single(lines, "[Isolated]");
            // The arrange line goes right after the opening brace, before the method's existing
            // statements.
            Assert.Equal(new[] { "{", "ILogger fakeILogger = Isolate.Fake.Instance<ILogger>();", "var service = new OrderService(null);",
                                 "service.Place(1, fakeILogger);" }, lines.Skip(method + 1).Take(4));
            string install = Path.Combine(Layout.Value, "install");
            // Only the references under the install folder are compared, so the project's other
            // references do not count.
            Assert.Equal(new[] { Path.Combine(install, "TypeMock.ArrangeActAssert.dll"), Path.Combine(install, "TypeMock.dll") },
                         ide.References("Shop.Tests").Where(r => r.StartsWith(install)).OrderBy(r => r));
        }

        void Open(string file)
        {
            int[] node = ide.Node(file);
            // Node gives the middle of the tree node in screen coordinates; a double click opens
            // the document.
            Run("xdotool", $"mousemove {node[0]} {node[1]} click --repeat 2 --delay 80 1");
            Until(() => ide.Text() != null, "the document " + file + " open");
        }

        /// <summary>Clicks in the editor at the offset into the nth occurrence of the text, until the caret is there.</summary>
        void Caret(string text, int offset, int nth = 1)
        {
            // The point is computed once. The click repeats until the caret reaches the
            // character's offset, each try waiting up to 1.5 seconds through Soon.
            int[] point = ide.Point(text, nth, offset);
            Until(() =>
            {
                Run("xdotool", $"mousemove {point[0]} {point[1]} click 1");
                return Soon(() => ide.Caret() == point[2]);
            }, "the caret in " + text, () => ide.Caret());
        }

        /// <summary>
        /// Puts the caret at the offset into the text, as a user does until the tooltip shows: until the add-in's
        /// code model has loaded (a few seconds after start) it shows none, and it looks again only when the caret moves.
        /// </summary>
        void ShowTip(string text, int offset, int nth = 1)
        {
            // Each round clicks at the text's start and then at the offset, so the caret moves
            // every time even if it was already at the offset.
            Until(() =>
            {
                Caret(text, 0, nth);
                Caret(text, offset, nth);
                return Soon(() => ide.Tip() != null);
            }, "the tooltip at " + text);
        }

        /// <summary>
        /// Polls every 50 milliseconds for 1.5 seconds. Returning false lets an enclosing Until
        /// repeat the action rather than only wait.
        /// </summary>
        static bool Soon(Func<bool> condition)
        {
            for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 1500; Thread.Sleep(50))
                if (condition()) return true;
            return false;
        }

        /// <summary>
        /// --clearmodifiers keeps modifiers still held, from earlier input, out of the keys sent.
        /// </summary>
        static void Key(string keys) => Run("xdotool", "key --clearmodifiers " + keys);

        void Until(Func<bool> condition, string what, Func<object> state = null)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(20))
                    Assert.Fail("Timed out waiting for " + what + (state == null ? "" : "; saw: " + Show(state())) + "\ndevenv's errors: " + ide.Errors());
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Arrays print as "[a | b]", so a tooltip's labels read on one line; null prints as
        /// "nothing".
        /// </summary>
        static string Show(object value) => value is string[] items ? "[" + string.Join(" | ", items) + "]" : value?.ToString() ?? "nothing";

        static void Run(string file, string arguments)
        {
            // No shell is used, so the arguments go to the tool as given. A nonzero exit code
            // fails the test.
            using (var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, file + " " + arguments + " failed");
            }
        }

        /// <summary>
        /// Recursive copy: the files of each folder, then each subfolder under the same name.
        /// </summary>
        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from)) Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
        }

        /// <summary>
        /// What start.sh does before running devenv (builds aside; test.sh has built): the install folder with the
        /// plug-in in Extensions/, and the add-in with its .AddIn file and the user32 link in Addins/ beside devenv.exe.
        /// Also the sample solution with its library compiled.
        /// </summary>
        static string Install()
        {
            string repo = Path.GetDirectoryName(typeof(IdeTests).Assembly.Location);
            while (!File.Exists(Path.Combine(repo, "TypeMock.Productivity.sln"))) repo = Path.GetDirectoryName(repo);
            string layout = Path.Combine(Path.GetTempPath(), "ide-install-" + Guid.NewGuid().ToString("N"));
            // The layout is shared across tests, so it is deleted only when the test domain
            // unloads.
            AppDomain.CurrentDomain.DomainUnload += (s, e) => Directory.Delete(layout, true);
            string devenv = Path.Combine(layout, "devenv"), addins = Path.Combine(devenv, "Addins"), install = Path.Combine(layout, "install");
            Directory.CreateDirectory(addins);
            Directory.CreateDirectory(Path.Combine(install, "Extensions"));
            // The stubs built from the repository make up devenv's folder, along with the interop
            // assemblies the probe compiles against.
            foreach (string file in Directory.GetFiles(Path.Combine(repo, "stubs/VisualStudio/bin/Debug")))
                File.Copy(file, Path.Combine(devenv, Path.GetFileName(file)));
            string addin = Path.Combine(repo, "TypeMock.Productivity/bin/Debug");
            // The add-in's assemblies and its .AddIn file go into Addins/ beside devenv.exe.
            foreach (string file in Directory.GetFiles(addin, "*.dll").Concat(new[] { Path.Combine(addin, "TypeMock.Productivity.AddIn") }))
                File.Copy(file, Path.Combine(addins, Path.GetFileName(file)));
            // The link target is relative to Addins/, so it points to libuser32.so in devenv's
            // folder.
            Run("ln", "-s ../libuser32.so " + Path.Combine(addins, "libuser32.so"));
            File.Copy(Path.Combine(repo, "Isolator.Productivity.SuggestionProvider/bin/Debug/Isolator.Productivity.SuggestionProvider.dll"),
                      Path.Combine(install, "Extensions", "Isolator.Productivity.SuggestionProvider.dll"));
            string shop = Path.Combine(layout, "shop");
            Copy(Path.Combine(repo, "tests/TypeMock.Productivity.Tests/Sample"), shop);
            Directory.CreateDirectory(Path.Combine(shop, "Shop/bin/Debug"));
            // Builds the library the sample solution's tests use.
            Run("mcs", $"-nologo -t:library -out:{shop}/Shop/bin/Debug/Shop.dll {shop}/Shop/OrderService.cs");
            // Defines IDE_PROBE, so the probe source compiles only here, into an assembly outside
            // the tests assembly.
            Run("mcs", $"-nologo -t:library -define:IDE_PROBE -out:{layout}/IdeProbe.dll -r:System.Windows.Forms -r:System.Drawing " +
                $"-r:{devenv}/envdte.dll -r:{devenv}/envdte80.dll -r:{devenv}/VSLangProj.dll -r:{devenv}/Microsoft.VisualStudio.Interop.dll {repo}/tests/TypeMock.Productivity.Tests/IdeProbe.cs");
            return layout;
        }

        /// <summary>The probe (IdeProbe.cs) in devenv's AppDomain, whose type this assembly knows only by name.</summary>
        sealed class Ide
        {
            readonly object probe;
            public Ide(object probe) { this.probe = probe; }
            /// <summary>
            /// Each call looks up the method by name on the proxy's type and invokes it across
            /// domains. The typed wrappers below cast the boxed results back.
            /// </summary>
            object Ask(string name, params object[] args) => probe.GetType().GetMethod(name).Invoke(probe, args);
            public void Install(string installDir, string logDir) => Ask(nameof(Install), installDir, logDir);
            public string Errors() => (string)Ask(nameof(Errors));
            public string[] Menu() => (string[])Ask(nameof(Menu));
            public string Text() => (string)Ask(nameof(Text));
            public int Caret() => (int)Ask(nameof(Caret));
            public string[] Tip() => (string[])Ask(nameof(Tip));
            public string[] List() => (string[])Ask(nameof(List));
            public int[] Node(string text) => (int[])Ask(nameof(Node), text);
            public int[] Point(string text, int nth, int offset) => (int[])Ask(nameof(Point), text, nth, offset);
            public string[] References(string project) => (string[])Ask(nameof(References), project);
            public void Close() => Ask(nameof(Close));
        }
    }
}
