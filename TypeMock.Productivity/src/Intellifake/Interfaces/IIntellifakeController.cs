using TypeMock.Productivity.Common.Interfaces;

namespace TypeMock.Productivity.Intellifake.Interfaces
{
    /// <summary>
    /// Coordinates the tooltip and suggestion pop-ups with the code state.
    /// </summary>
    public interface IIntellifakeController
    {
        void OnShowSuggestionOpportunity(ICodeState codeState);
        void ShowSuggestions(ICodeState codeState);
        void EscapeWasCalled();
        /// <summary>
        /// Repositions or hides open views when the editor location changes.
        /// </summary>
        void RepositionViews(ICodeState codeState);
    }
}
