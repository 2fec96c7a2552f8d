/*
 * Take(2) stops after the second element, so at most two items are read, even from long or endless
 * sequences.
 */
using System.Collections.Generic;
using System.Linq;

namespace TypeMock.Productivity.Common.ExtensionMethods.Common
{
    static class EnumerableExtensions
    {
        public static bool HasExactlyOneElement<T>(this IEnumerable<T> enumerable)
        {
            return enumerable.Take(2).Count() == 1;
        }
    }
}
