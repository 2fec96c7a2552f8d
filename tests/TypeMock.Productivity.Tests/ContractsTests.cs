/*
 * Checks two contract rules with hand-built inputs: which namespaces a Suggestion lists as usings
 * for a type and its nested generic arguments, and when two AssemblyReference values count as
 * equal. FakeType implements IType with plain settable properties and is shared with PluginTests.
 */
using System.Linq;
using Typemock.Productivity.Contracts.Common;
using Typemock.Productivity.Contracts.Intellitest;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;
using Xunit;

namespace TypeMock.Productivity.Tests
{
    /// <summary>
    /// The contracts' rules that the insertion job rests on.
    /// </summary>
    public class ContractsTests
    {
        [Fact]
        public void SuggestionCollectsNamespacesOfTheTypeAndOfItsGenericArguments()
        {
            var type = new FakeType("Repository<Order, Dictionary<string, Order>>", "Data")
            {
                TypeArguments = new IType[]
                {
                    new FakeType("Order", "Shop"),
                    new FakeType("Dictionary<string, Order>", "System.Collections.Generic")
                    {
                        TypeArguments = new IType[] { new FakeType("string", "System"), new FakeType("Order", "Shop") }
                    },
                    new FakeType("T", "")
                }
            };

            var suggestion = new Suggestion("Fake Repository", type);

            // The walk is depth-first and keeps both order and repeats. Data comes from the type
            // itself and Shop from Order. System.Collections.Generic, then System and Shop, come
            // from the dictionary and its own arguments. T, whose namespace is empty, adds
            // nothing, so Shop appears twice and nothing follows it.
            Assert.Equal(new[] { "Data", "Shop", "System.Collections.Generic", "System", "Shop" },
                         ((ISuggestionInfo)suggestion).UsingStatements.Select(u => u.ToString()));
        }

        [Fact]
        public void AssemblyReferencesAreEqualIgnoringCaseOfThePathButNotCopyLocal()
        {
            // The same path in a different case must give equal values and equal hash codes, as
            // hashed collections need for equal values. A different CopyLocal flag makes the
            // values unequal, and Equals(null) returns false.
            var reference = new AssemblyReference(@"C:\Libs\TypeMock.dll", true);

            Assert.True(reference == new AssemblyReference(@"c:\libs\typemock.DLL", true));
            Assert.Equal(reference.GetHashCode(), new AssemblyReference(@"c:\libs\typemock.DLL", true).GetHashCode());
            Assert.False(reference == new AssemblyReference(@"C:\Libs\TypeMock.dll", false));
            Assert.False(reference.Equals(null));
        }
    }

    /// <summary>
    /// A type description as the add-in hands it to plug-ins.
    /// </summary>
    internal class FakeType : IType
    {
        public FakeType(string name, string namespaceName)
        {
            Name = name;
            Namespace = namespaceName;
            // Starts with an empty array, not null, so a type built without arguments reports
            // none.
            TypeArguments = new IType[0];
        }

        public string Name { get; set; }
        public string NameWithoutGenericArguments { get; set; }
        public string FullyQualifiedName { get; set; }
        public string Namespace { get; set; }
        public IType[] TypeArguments { get; set; }
        public bool IsInterface { get; set; }
        public bool IsValueType { get; set; }
        public bool IsAbstract { get; set; }
        public bool IsSealed { get; set; }
        public bool IsDelegate { get; set; }
        public bool IsEnum { get; set; }
        public bool IsStruct { get; set; }
        public bool IsInMscorlib { get; set; }
    }
}
