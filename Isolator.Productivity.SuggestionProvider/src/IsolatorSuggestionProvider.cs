/*
 * Builds one suggestion for each input type that passes CanBeFakedByIsolator. Each suggestion
 * declares a faked instance through Isolate.Fake.Instance, under a variable name the IntelliTest
 * service reports as unused. It also adds the Isolated method attribute, a using for the
 * ArrangeActAssert namespace, and references to both Isolator assemblies. Those assembly paths
 * come from the install directory that TypemockRegistryAdapter reads from the registry. The filter
 * in TypeExtensions rejects delegates and enums. It accepts interfaces and abstract types, and
 * rejects other types that live in mscorlib.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Typemock.Productivity.Contracts.Common;
using Typemock.Productivity.Contracts.Intellitest;

namespace Isolator.Productivity.SuggestionProvider
{
    public class IsolatorSuggestionProvider : ISuggestionProvider
    {
        private const string FAKE_SUGGESTION_VARIABLE_PREFIX = "fake";
        private const string FAKE_SUGGESTION_TITLE_PREFIX = "Fake";
        private const string ISOLATED_ATTRIBUTE = "Isolated";
        private const string ISOLATOR_AAA_USING = "TypeMock.ArrangeActAssert";
        private const string ISOLATOR_DLL = "TypeMock.dll";
        private const string ISOLATOR_AAA_DLL = "TypeMock.ArrangeActAssert.dll";

        private static readonly List<string> ISOLATOR_ATTRIBUTES =
            new List<string>{ISOLATED_ATTRIBUTE};

        public IEnumerable<Suggestion> GetSuggestions(IEnumerable<IType> types,
                                                      IIntelliTestService intelliTestService)
        {
            // The query is deferred, so names are chosen and the registry is read only while the
            // result is enumerated, and again on each new enumeration.
            return from type in types
                   where type.CanBeFakedByIsolator()
                   select GetFakingSuggestionWithUsingReferencesAndAttribute(type, intelliTestService);
        }

        private static Suggestion GetFakingSuggestionWithUsingReferencesAndAttribute(IType type, IIntelliTestService intelliTestService)
        {
            string variableName = GetFreeFakeName(type, intelliTestService);
            // The full type name fills both placeholders. For "List<int>" this gives "List<int>
            // fakeList = Isolate.Fake.Instance<List<int>>();", because only the variable name
            // drops the type arguments.
            string variableDefinition = string.Format("{0} {1} = Isolate.Fake.Instance<{0}>();", type.Name, variableName);
            
            var suggestion = CreateFakingSuggestionForType(type);
            suggestion.VariableName = variableName;
            suggestion.ArrangeStatements.AddCodeLine(variableDefinition);

            // Adds each entry of ISOLATOR_ATTRIBUTES, which currently holds only "Isolated".
            foreach (string isolatorAttribute in ISOLATOR_ATTRIBUTES)
            {
                suggestion.MethodAttributes.AddAttribute(isolatorAttribute);
            }

            AddIsolatorReferences(suggestion);
            suggestion.UsingStatements.AddNamespace(ISOLATOR_AAA_USING);

            return suggestion;
        }

        private static Suggestion CreateFakingSuggestionForType(IType type)
        {
            string title = FAKE_SUGGESTION_TITLE_PREFIX + ' ' + type.Name;
            return new Suggestion(title, type);
        }

        private static void AddIsolatorReferences(Suggestion suggestion)
        {
            // Both assembly paths are built from this one directory lookup, done once per
            // suggestion.
            string installDir = TypemockRegistryAdapter.GetInstallDir();

            suggestion.AssemblyReferences.AddReference(System.IO.Path.Combine(installDir,ISOLATOR_DLL), true);
            suggestion.AssemblyReferences.AddReference(System.IO.Path.Combine(installDir, ISOLATOR_AAA_DLL), true);
        }

        private static string GetFreeFakeName(IType type,
                                              IIntelliTestService intelliTestService)
        {
            string typeName = GetTypeNameWithoutTypeArguments(type);

            string variableName = FAKE_SUGGESTION_VARIABLE_PREFIX + typeName;
            string freeVariableName = variableName;

            // The suffix always goes on the base name, never on the last try. If "fakeFoo" is
            // taken, the loop tries "fakeFoo1", then "fakeFoo2", and so on, and returns the first
            // that is free.
            int i = 0;
            while (intelliTestService.DoesVariableNameExist(freeVariableName))
            {
                i++;
                freeVariableName = variableName + i;
            }

            return freeVariableName;
        }

        private static string GetTypeNameWithoutTypeArguments(IType type)
        {
            if (type.Name.Contains("<"))
            {
                // Cuts at the first '<', so "Dictionary<string, List<int>>" becomes "Dictionary".
                return type.Name.Remove(type.Name.IndexOf("<"));
            }
            return type.Name;
        }
    }

    static class TypeExtensions
    {
        public static bool CanBeFakedByIsolator(this IType type)
        {
            if (type.IsDelegate)
            {
                return false;
            }
            if (type.IsEnum)
            {
                return false;
            }
            // This check runs before the mscorlib check. An abstract type or interface from
            // mscorlib is therefore accepted, while a concrete mscorlib type is rejected.
            if (type.IsInterface || type.IsAbstract)
            {
                return true;
            }
            if (type.IsInMscorlib)
            {
                return false;
            }
            return true;
        }


    }
}
