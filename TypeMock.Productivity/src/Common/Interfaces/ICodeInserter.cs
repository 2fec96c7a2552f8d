/*
 * A single operation for placing text into the editor; AttributeInserter is one implementation.
 */
namespace TypeMock.Productivity.Common.Interfaces
{
    public interface ICodeInserter
    {
        void FormattedInsert(string text);
    }
}
