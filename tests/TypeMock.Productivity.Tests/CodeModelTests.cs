/*
 * Checks the code model that finds the call at a caret and offers the parameter types that fit its
 * current argument. Each test instance gets its own temporary folder and a ProjectSynchronizer
 * that already holds the Shop library source. Helpers put a line containing a caret marker (|)
 * into a test-method template, cut the method body out for SharpDevelopParserWrapper, and hand the
 * resulting call to CodeResolver through a CodeDomExplorer. The solution test instead builds an
 * automation model from Castle DynamicProxy fakes, compiles the library to a DLL with Roslyn and
 * drives a SynchronizationController. That controller reaches the static SolutionSynchronizer,
 * which Dispose resets after every test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Castle.DynamicProxy;
using EnvDTE;
using EnvDTE80;
using ICSharpCode.SharpDevelop.Dom;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using TypeMock.Productivity.Common.CodeDom.DTEWrappers;
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using Typemock.Productivity.Contracts.Common;
using TypeMock.Productivity.Common.Model;
using TypeMock.Productivity.Common.Synchronization;
using VSLangProj80;
using Xunit;
using Reference = VSLangProj.Reference;

namespace TypeMock.Productivity.Tests
{
    /// <summary>
    /// The solution's code model: the call at the caret, the parameter types that fit
    /// the argument there, and the synchronization that keeps the model of the test projects.
    /// </summary>
    public class CodeModelTests : IDisposable
    {
        /// <summary>
        /// Every code string is rewritten to this newline, so the offsets, line splits and line
        /// searches in File and Call all use the same separator.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// The Place overloads differ in their first parameter, so the type of the first argument
        /// decides which second parameter types fit; "//more" is a marker that the solution test
        /// replaces to add an overload.
        /// </summary>
        private const string Library = @"namespace Shop
{
    public interface ILogger { }
    public interface IClock { }
    public interface IRepository<T> { }
    public class PriceCalculator { }
    public class Money { }
    public class OrderService
    {
        public OrderService(ILogger logger) { }
        public OrderService(ILogger logger, PriceCalculator calculator) { }
        public void Place(int count, ILogger logger) { }
        public void Place(Money money, PriceCalculator calculator) { }
        public void Place(string name, IClock clock) { }
        public void Store(IRepository<int> repository) { }
        public void Store<T>(IRepository<T> repository, T item) { }
        public void Close(System.IDisposable resource) { }
        //more
    }
}";

        /// <summary>
        /// The "$" line is replaced by the line under test, which puts that line right after the
        /// declaration of the local service inside Places.
        /// </summary>
        private const string Tests = @"using System;
using NUnit.Framework;
using Shop;

namespace Shop.Tests
{
    public class OrderServiceTests
    {
        [Test]
        public void Places()
        {
            var service = new OrderService(null);
$
        }
    }
}";

        /// <summary>
        /// A fresh Guid gives each test instance its own folder, so files and DLLs written by one
        /// test never meet another's.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "codemodel-" + Guid.NewGuid().ToString("N"));
        private readonly ProjectSynchronizer synchronizer;

        public CodeModelTests()
        {
            Directory.CreateDirectory(folder);
            synchronizer = new ProjectSynchronizer(new CompilationUnitMap(), new DefaultProjectContent(), folder);
            // Newlines are first collapsed to \n and then expanded to NL, so the stored code is
            // the same whatever line endings this source file has.
            synchronizer.UpdateCodeFile(new CodeFile(Path.Combine(folder, "Library.cs"), Library.Replace("\r\n", "\n").Replace("\n", NL)));
        }

        public void Dispose()
        {
            // The solution test leaves state in the static SolutionSynchronizer
            // (FinishedLoadingCodeDOM, Mapper), so it is reset after every test.
            SolutionSynchronizer.Reset();
            synchronizer.Dispose();
        }

        // The call around the caret (|) in a test method, as CodeStateAggregator hands it over.
        [Fact]
        public void Finds_the_call_and_the_argument_at_the_caret()
        {
            // The caret sits after "5, ", in the empty second argument, so the index is 1 and the
            // argument has no text.
            IInvocationExpression call = Call("            service.Place(5, |);");
            Assert.True(call.IsInMethodArguments);
            Assert.Equal(1, call.IndexOfCurrentArgument);
            Assert.False(call.DoesCurrentArgumentHaveText());

            // Here the caret touches the 5, so the current argument is the first one (index 0),
            // and it has text.
            call = Call("            service.Place(5|, null);");
            Assert.Equal(0, call.IndexOfCurrentArgument);
            Assert.True(call.DoesCurrentArgumentHaveText());
        }

        /// <summary>
        /// Each case picks its overload from the typed first argument: 5 or the int local n gives
        /// Place(int, ILogger), Money gives Place(Money, PriceCalculator) and "x" gives
        /// Place(string, IClock); both constructors take ILogger first, and a single ILogger is
        /// expected.
        /// </summary>
        [Theory]
        [InlineData("new OrderService(|);", "ILogger")]
        [InlineData("service.Place(5, |);", "ILogger")]
        [InlineData("var n = 5; service.Place(n, |);", "ILogger")]
        [InlineData("service.Place(new Money(), |);", "PriceCalculator")]
        [InlineData("service.Place(\"x\", |);", "IClock")]
        public void Offers_the_parameter_types_that_fit_the_typed_arguments(string line, string expected)
        {
            // The twelve spaces indent the line as a statement of the test method's body.
            Assert.Equal(new[] { expected }, TypeNames("            " + line, synchronizer));
        }

        [Fact]
        public void Lists_the_usings_of_the_file()
        {
            // The caret is irrelevant here; the usings are expected in the order the template
            // declares them.
            CodeFile file = File("            |");
            Assert.Equal(new[] { "System", "NUnit.Framework", "Shop" }, new SharpDevelopParserWrapper().GetUsingStatements(file.Code));
        }

        [Fact]
        public void A_local_of_the_method_at_the_caret_is_taken()
        {
            CodeLocation caret;
            CodeFile file = File("            int count = 2;|", out caret);
            var parser = new SharpDevelopParserWrapper();
            // service is declared in Places and count on the caret line before the caret, so both
            // names are taken, while fakeLogger appears nowhere and is free.
            Assert.False(parser.IsVariableFree("service", file.Code, caret, synchronizer.ProjectContent));
            Assert.False(parser.IsVariableFree("count", file.Code, caret, synchronizer.ProjectContent));
            Assert.True(parser.IsVariableFree("fakeLogger", file.Code, caret, synchronizer.ProjectContent));
        }

        // The code model of the open solution, kept by the SynchronizationController that Connect starts.
        [Fact]
        public void Loads_the_test_projects_of_an_open_solution_and_reloads_a_rebuilt_reference()
        {
            string shop = Path.Combine(folder, "Shop.dll");
            Build(shop, Library);
            string testsFile = Path.Combine(folder, "OrderServiceTests.cs");
            System.IO.File.WriteAllText(testsFile, Tests.Replace("$", "            service.Place(5, );"));
            // The library project has no references and no files, and the test expects the
            // controller not to map it.
            Project library = FakeProject("Shop", new string[0], new string[0]);
            Project tests = FakeProject("Shop.Tests", new[] { Path.Combine(folder, "nunit.framework.dll"), shop }, new[] { testsFile });
            // Solution.IsOpen answers through a closure over this local, so setting it to false
            // later changes what the controller sees.
            bool isOpen = true;
            // The controller's handler is captured when it subscribes through add_AfterClosing,
            // which lets the test raise the event itself.
            _dispSolutionEvents_AfterClosingEventHandler afterClosing = null;
            var solution = Fake<Solution>("IsOpen", (Func<object[], object>)(args => isOpen), "FileName", Path.Combine(folder, "Shop.sln"),
                "Projects", Fake<Projects>("GetEnumerator", Enumerate(library, tests)));
            var solutionEvents = Fake<SolutionEvents>("add_AfterClosing", (Func<object[], object>)(args => afterClosing = (_dispSolutionEvents_AfterClosingEventHandler)args[0]),
                "remove_AfterClosing", null);
            var dte = Fake<DTE2>("Solution", solution, "Events", Fake<Events2>("SolutionEvents", solutionEvents));

            using (new SynchronizationController(dte))
            {
                // Loading runs on the controller's timer, so Eventually has to pump messages until
                // it finishes.
                Assert.True(Eventually(() => SolutionSynchronizer.FinishedLoadingCodeDOM));
                Assert.False(SolutionSynchronizer.Mapper.Contains(library));
                ProjectSynchronizer loaded = SolutionSynchronizer.Mapper[tests];
                // This overload of TypeNames writes the caret-free code into the loaded project
                // first, so the local service and the call resolve against the compiled Shop.dll.
                Assert.Equal(new[] { "ILogger" }, TypeNames("            service.Place(5, |);", loaded, testsFile));

                // Adding Place(int, IClock) gives an int first argument a second overload, so
                // after the rebuilt DLL is reloaded two types are expected.
                Build(shop, Library.Replace("//more", "public void Place(int count, IClock clock) { }"));
                Assert.True(Eventually(() => TypeNames("            service.Place(5, |);", loaded, testsFile).Length == 2));
                Assert.Equal(new[] { "ILogger", "IClock" }, TypeNames("            service.Place(5, |);", loaded, testsFile));

                // IsOpen is made false before the event is raised, so the handler sees a closed
                // solution; the code model is then expected to be unloaded, with no mapper left.
                isOpen = false;
                afterClosing();
                Assert.False(SolutionSynchronizer.FinishedLoadingCodeDOM);
                Assert.Null(SolutionSynchronizer.Mapper);
            }
        }

        // The rules under them.
        [Fact]
        public void An_unfinished_call_still_gives_the_call()
        {
            // There is neither a closing parenthesis nor a semicolon, yet the call is still found;
            // index 1 exists only in the two-parameter constructor, so only PriceCalculator is
            // offered.
            IInvocationExpression call = Call("            new OrderService(null, |");
            Assert.True(call.IsInMethodArguments);
            Assert.Equal(1, call.IndexOfCurrentArgument);
            Assert.Equal(new[] { "PriceCalculator" }, TypeNames("            new OrderService(null, |", synchronizer));
        }

        [Fact]
        public void A_constructed_generic_is_named_as_written_and_a_generic_parameter_is_left_out()
        {
            // Store(IRepository<int>) gives the constructed name as written, and the expectation
            // holds nothing for Store<T>, whose IRepository<T> is left out.
            Assert.Equal(new[] { "IRepository<int>" }, TypeNames("            service.Store(|);", synchronizer));
        }

        [Fact]
        public void Types_tell_what_they_are_and_whether_they_are_in_mscorlib()
        {
            // Close takes System.IDisposable, an interface from mscorlib, so it is the only type
            // offered.
            IType disposable = Types("            service.Close(|);", synchronizer).Single();
            Assert.True(disposable.IsInterface && disposable.IsInMscorlib);
            Assert.Equal("System", disposable.Namespace);
            // Index 0 of Place fits int, Money and string, so the Shop class is picked out by its
            // name.
            IType money = Types("            service.Place(|);", synchronizer).Single(type => type.Name == "Money");
            Assert.False(money.IsInMscorlib || money.IsInterface || money.IsAbstract || money.IsValueType);
            Assert.Equal("Shop.Money", money.FullyQualifiedName);
        }

        private CodeFile File(string line)
        {
            CodeLocation caret;
            return File(line, out caret);
        }

        /// <summary>
        /// The test file with the line in the test method; the caret is where | was.
        /// </summary>
        private CodeFile File(string line, out CodeLocation caret)
        {
            string code = Tests.Replace("\r\n", "\n").Replace("$", line).Replace("\n", NL);
            int offset = code.IndexOf('|');
            // The marker is removed before the file is built, so the parser never sees the |
            // character.
            code = code.Remove(offset, 1);
            string before = code.Substring(0, offset);
            int lineStart = before.LastIndexOf(NL, StringComparison.Ordinal) + NL.Length;
            caret = new CodeLocation(before.Split(new[] { NL }, StringSplitOptions.None).Length, offset - lineStart + 1);
            return new CodeFile(Path.Combine(folder, "OrderServiceTests.cs"), code);
        }

        /// <summary>
        /// The call at the caret as the add-in finds it: from the test method's body, which starts at
        /// column 1 of the line after its opening brace.
        /// </summary>
        private IInvocationExpression Call(string line)
        {
            CodeLocation caret;
            CodeFile file = File(line, out caret);
            string[] lines = file.Code.Split(new[] { NL }, StringSplitOptions.None);
            int bodyStart = Array.IndexOf(lines, "        public void Places()") + 2;
            // The method's closing brace is the first line that is exactly eight spaces and a
            // brace; statement lines are indented by twelve spaces, so they never match.
            int bodyEnd = Array.IndexOf(lines, "        }", bodyStart);
            string body = string.Join(NL, lines.Skip(bodyStart).Take(bodyEnd - bodyStart).ToArray()) + NL;
            var inBody = new CodeLocation(caret.Line - bodyStart, caret.Column);
            // The parser receives two locations: one within the body text and one in the whole
            // file.
            return (IInvocationExpression)new SharpDevelopParserWrapper().GetExpressionForLocation(body, inBody, caret, file);
        }

        private IEnumerable<IType> Types(string line, ProjectSynchronizer projectSynchronizer)
        {
            // The CodeDomExplorer built over the given synchronizer decides which project's types
            // are used for the resolution.
            return new CodeResolver().GetPossibleParameterTypesForCurrentArgument(Call(line), new CodeDomExplorer(projectSynchronizer)).ToArray();
        }

        private string[] TypeNames(string line, ProjectSynchronizer projectSynchronizer)
        {
            return Types(line, projectSynchronizer).Select(type => type.Name).ToArray();
        }

        private string[] TypeNames(string line, ProjectSynchronizer projectSynchronizer, string path)
        {
            IInvocationExpression call = Call(line);
            // The file at path is overwritten with the caret-free code, so the project's model
            // contains the statement being resolved.
            projectSynchronizer.UpdateCodeFile(new CodeFile(path, call.CodeFile.Code));
            return new CodeResolver().GetPossibleParameterTypesForCurrentArgument(call, new CodeDomExplorer(projectSynchronizer)).Select(type => type.Name).ToArray();
        }

        /// <summary>
        /// Runs the window's messages (the controller's timer) until the condition holds, for at
        /// most ten seconds.
        /// </summary>
        private static bool Eventually(Func<bool> condition)
        {
            // The loop allows at most 200 rounds of 50 ms. The condition is checked once more
            // afterwards, so a condition that becomes true during the last sleep still counts.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            return condition();
        }

        private static void Build(string path, string code)
        {
            // Only mscorlib is referenced, which is all the Shop source needs; a failed emit fails
            // the test before any DLL is written.
            CSharpCompilation compilation = CSharpCompilation.Create("Shop", new[] { CSharpSyntaxTree.ParseText(code) },
                new[] { MetadataReference.CreateFromFile(typeof(object).Assembly.Location) }, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            using (var stream = new MemoryStream())
            {
                Assert.True(compilation.Emit(stream).Success);
                System.IO.File.WriteAllBytes(path, stream.ToArray());
            }
        }

        /// <summary>
        /// A C# project of the IDE's automation model: its references and its code files on disk.
        /// </summary>
        private Project FakeProject(string name, string[] references, string[] files)
        {
            string projectFile = Path.Combine(folder, name + ".csproj");
            // An empty file is written so that the project's FullName points at a file that
            // exists.
            System.IO.File.WriteAllText(projectFile, "");
            // The items' ContainingProject lambda reads this local when called, so it returns the
            // project assigned below rather than null.
            Project project = null;
            var items = files.Select(file => Fake<ProjectItem>("Name", Path.GetFileName(file), "ProjectItems", Fake<ProjectItems>("GetEnumerator", Enumerate()),
                "ContainingProject", (Func<object[], object>)(args => project), "get_FileNames", (Func<object[], object>)(args => file), "Document", null)).ToArray();
            var vsProject = Fake<VSProject2>("References", Fake<VSLangProj.References>("GetEnumerator",
                Enumerate(references.Select(path => Fake<Reference>("Name", Path.GetFileNameWithoutExtension(path), "Path", path)).ToArray())));
            project = Fake<Project>("Name", name, "UniqueName", name + ".csproj", "Kind", "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}",
                "FullName", projectFile, "Object", vsProject, "ProjectItems", Fake<ProjectItems>("GetEnumerator", Enumerate(items)));
            return project;
        }

        /// <summary>
        /// Returning a Func makes each GetEnumerator call start a new enumerator over the same
        /// array, so the collection can be enumerated more than once.
        /// </summary>
        private static Func<object[], object> Enumerate(params object[] items)
        {
            return args => ((IEnumerable)items).GetEnumerator();
        }

        private static readonly ProxyGenerator generator = new ProxyGenerator();

        /// <summary>
        /// An automation interface answering its named members (getters by property name); a
        /// Func answers from the call's arguments.
        /// </summary>
        private static T Fake<T>(params object[] members) where T : class
        {
            var answers = new Dictionary<string, object>();
            // Members come in name/answer pairs; a later pair with the same name replaces the
            // earlier one, and an odd count throws when the missing answer is read.
            for (int i = 0; i < members.Length; i += 2)
            {
                answers[(string)members[i]] = members[i + 1];
            }
            return (T)generator.CreateInterfaceProxyWithoutTarget(typeof(T), new Answers(answers));
        }

        private class Answers : IInterceptor
        {
            private readonly Dictionary<string, object> answers;

            public Answers(Dictionary<string, object> answers)
            {
                this.answers = answers;
            }

            public void Intercept(IInvocation invocation)
            {
                string name = invocation.Method.Name;
                object answer;
                // The exact method name is tried first, then the name without "get_". That way
                // "Name" answers the getter get_Name, while an entry such as "get_FileNames"
                // matches a method by its own name; any other member throws NotSupportedException.
                if (!answers.TryGetValue(name, out answer) && !answers.TryGetValue(name.Replace("get_", ""), out answer))
                {
                    throw new NotSupportedException(name);
                }
                var func = answer as Func<object[], object>;
                // A Func answer is invoked with the call's arguments, which lets an answer change
                // over time (IsOpen) or capture what was passed in (the AfterClosing handler); any
                // other answer, null included, is returned as it is.
                invocation.ReturnValue = func != null ? func(invocation.Arguments) : answer;
            }
        }
    }
}
