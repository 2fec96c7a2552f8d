/*
 * Read side of one assembly reference: its path, its file name and its copy-local flag.
 */
namespace Typemock.Productivity.Contracts.Intellitest.Interfaces
{
    public interface IAssemblyReference
    {
        string AssemblyPath { get; }
        string AssemblyFileName { get; }
        bool CopyLocal { get; set; }
    }
}
