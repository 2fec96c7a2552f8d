/*
 * Write side of a suggestion's test method attributes, which appends one name per call.
 */
namespace Typemock.Productivity.Contracts.Intellitest.Interfaces
{
    public interface IMethodAttributes
    {
        void AddAttribute(string attributeName);
    }
}
