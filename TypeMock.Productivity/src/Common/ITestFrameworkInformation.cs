/*
 * Describes a test framework by its referenced assembly and the attribute names it uses for tests.
 */
using System.Collections.Generic;

namespace TypeMock.Productivity.Common
{
    public interface ITestFrameworkInformation
    {
        string ReferencedAssembly { get; }
        IEnumerable<string> TestAttributeNames { get; }
    }
}
