/*
 * Decides whether an ICodeState's location lies inside a test method.
 */
using TypeMock.Productivity.Common.Interfaces;

namespace TypeMock.Productivity.Intellifake.Model
{
    public interface ICodeResolver
    {
        bool IsInTestMethod(ICodeState state);
    }
}
