/*
 * Gives providers the active solution folder and a check for whether a variable name exists.
 */
namespace Typemock.Productivity.Contracts.Intellitest
{
    public interface IIntelliTestService
    {
        bool DoesVariableNameExist(string variableName);
        string ActiveSolutionFolder { get; }
    }
}
