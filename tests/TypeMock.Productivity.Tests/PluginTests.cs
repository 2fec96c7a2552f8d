/*
 * Runs IsolatorSuggestionProvider on single FakeType values and checks what it returns: the title,
 * variable name, arrange line, attribute, usings and assembly references of a fake, which kinds of
 * type get one at all, and how a taken name is counted up. Suggest passes one type and a
 * NameService that reports the given names as taken. The constructor writes installDir to the
 * registry first, because the expected reference paths are built from it.
 */
using System.IO;
using System.Linq;
using Isolator.Productivity.SuggestionProvider;
using Microsoft.Win32;
using Typemock.Productivity.Contracts.Common;
using Typemock.Productivity.Contracts.Intellitest;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;
using Xunit;

namespace TypeMock.Productivity.Tests
{
    /// <summary>
    /// The plug-in's rules, through IsolatorSuggestionProvider as the add-in calls it. The registry is
    /// Mono's file registry under MONO_REGISTRY_PATH, which test.sh points at a folder of its own.
    /// </summary>
    public class PluginTests
    {
        /// <summary>
        /// The folder only has to exist as a value in the registry; it is never created here.
        /// </summary>
        private static readonly string InstallDir = Path.Combine(Path.GetTempPath(), "typemock-install");

        public PluginTests()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\TypeMock\TypeMock.NET"))
                key.SetValue("installDir", InstallDir);
        }

        [Fact]
        public void FakeSuggestionCarriesArrangeLineAttributeUsingsAndReferences()
        {
            // An interface outside mscorlib gets exactly one suggestion.
            var suggestion = (ISuggestionInfo)Suggest(new FakeType("ICalculator", "Calc") { IsInterface = true }).Single();

            Assert.Equal("Fake ICalculator", suggestion.SuggestionTitle);
            Assert.Equal("fakeICalculator", suggestion.VariableName);
            Assert.Equal(new[] { "ICalculator fakeICalculator = Isolate.Fake.Instance<ICalculator>();" },
                         suggestion.ArrangeStatements.Select(s => s.ToString()));
            Assert.Equal(new[] { "Isolated" }, suggestion.MethodAttributes.Select(a => a.ToString()));
            // The type's own namespace comes first, then the namespace that Isolate.Fake lives in.
            Assert.Equal(new[] { "Calc", "TypeMock.ArrangeActAssert" }, suggestion.UsingStatements.Select(u => u.ToString()));
            // Both paths are joined to the registry's installDir, with TypeMock.dll first, and
            // both references are copied locally.
            Assert.Equal(new[] { Path.Combine(InstallDir, "TypeMock.dll"), Path.Combine(InstallDir, "TypeMock.ArrangeActAssert.dll") },
                         suggestion.AssemblyReferences.Select(r => r.AssemblyPath));
            Assert.All(suggestion.AssemblyReferences, r => Assert.True(r.CopyLocal));
        }

        [Theory]
        [InlineData("delegate", false)]
        [InlineData("enum", false)]
        [InlineData("mscorlib interface", true)]
        [InlineData("abstract", true)]
        [InlineData("mscorlib class", false)]
        [InlineData("class", true)]
        public void OnlyTypesIsolatorCanFakeGetASuggestion(string kind, bool expected)
        {
            // "mscorlib interface" sets both IsInterface and IsInMscorlib and still expects a
            // suggestion, while "mscorlib class" sets only IsInMscorlib and expects none. So an
            // mscorlib interface gets a suggestion and an mscorlib class does not.
            var type = new FakeType("Foo", "Lib")
            {
                IsDelegate = kind == "delegate",
                IsEnum = kind == "enum",
                IsInterface = kind == "mscorlib interface",
                IsAbstract = kind == "abstract",
                IsInMscorlib = kind.StartsWith("mscorlib")
            };

            Assert.Equal(expected, Suggest(type).Any());
        }

        [Fact]
        public void VariableNameCountsUpWhileTakenAndDropsTypeArguments()
        {
            // With fakeFoo and fakeFoo1 taken, the counter tries 1, then 2, giving fakeFoo2. The
            // name drops "<int>", while the statement keeps the full type name.
            var suggestion = Suggest(new FakeType("Foo<int>", "Lib"), "fakeFoo", "fakeFoo1").Single();

            Assert.Equal("fakeFoo2", suggestion.VariableName);
            Assert.Equal("Foo<int> fakeFoo2 = Isolate.Fake.Instance<Foo<int>>();",
                         ((ISuggestionInfo)suggestion).ArrangeStatements.Single().ToString());
        }

        private static Suggestion[] Suggest(IType type, params string[] takenNames)
        {
            // A new provider is used for each call, so no state carries over between tests.
            return new IsolatorSuggestionProvider().GetSuggestions(new[] { type }, new NameService(takenNames)).ToArray();
        }

        private class NameService : IIntelliTestService
        {
            private readonly string[] takenNames;

            public NameService(string[] takenNames)
            {
                this.takenNames = takenNames;
            }

            public bool DoesVariableNameExist(string variableName)
            {
                // Exact, case-sensitive match against the names given to the constructor.
                return takenNames.Contains(variableName);
            }

            public string ActiveSolutionFolder
            {
                // None of these tests uses a solution folder.
                get { return null; }
            }
        }
    }
}
