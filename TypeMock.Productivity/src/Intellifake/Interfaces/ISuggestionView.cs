/*
 * A display item that shows suggestions at a screen location. It reports a selection through
 * SuggestionSelected and an escape key press through EscapeKeyPressed.
 */
using System;
using System.Collections.Generic;
using TypeMock.Productivity.Common.Model;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace TypeMock.Productivity.Intellifake.Interfaces
{
    public interface ISuggestionView : IDisplayItem
    {
        event SuggestionSelectedHandler SuggestionSelected;
        event EventHandler EscapeKeyPressed;

        void ShowSuggestions(ScreenLocation location, IEnumerable<ISuggestionInfo> suggestions);
    }
}
