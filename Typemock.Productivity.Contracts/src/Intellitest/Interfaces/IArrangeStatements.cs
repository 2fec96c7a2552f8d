/*
 * Write side of a suggestion's arrange code, which appends one statement per call.
 */
namespace Typemock.Productivity.Contracts.Intellitest.Interfaces
{
    public interface IArrangeStatements
    {
        void AddCodeLine(string statement);
    }
}
