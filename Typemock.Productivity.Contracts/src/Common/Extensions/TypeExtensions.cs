/*
 * Lists the namespaces a type needs: its own if non-empty, then those of each type argument, found
 * recursively and depth-first, with duplicates kept, so Dictionary<string, List<int>> yields
 * System.Collections.Generic, System, System.Collections.Generic, System.
 */
using System.Collections.Generic;

namespace Typemock.Productivity.Contracts.Common.Extensions
{
    internal static class TypeExtensions
    {
        public static IEnumerable<string> GetRequiredNamespaces(this IType type)
        {
            if (!string.IsNullOrEmpty(type.Namespace))
                yield return type.Namespace;

            foreach (IType typeArgument in type.TypeArguments)
            {
                foreach (string ns in GetRequiredNamespaces(typeArgument))
                    yield return ns;
            }
        }
    }
}
