/*
 * Write side of a suggestion's using statements, which appends one namespace per call.
 */
namespace Typemock.Productivity.Contracts.Intellitest.Interfaces
{
    public interface IUsingStatements
    {
        void AddNamespace(string namespaceName);
    }
}
