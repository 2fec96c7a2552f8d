/*
 * Write side of a suggestion's references, which appends one path and copy-local flag per call.
 */
namespace Typemock.Productivity.Contracts.Intellitest.Interfaces
{
    public interface IAssemblyReferences
    {
        void AddReference(string assemblyPath, bool copyLocal);
    }
}
