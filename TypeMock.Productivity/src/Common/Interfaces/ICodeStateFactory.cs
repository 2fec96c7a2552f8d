/*
 * Builds an ICodeState either for the caret or for an explicit code location.
 */
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.Interfaces
{
    public interface ICodeStateFactory
    {
        ICodeState CreateForCaretLocation();
        ICodeState CreateForSpecificLocation(CodeLocation location);
    }
}
