/*
 * Delegate signatures for the ToolTipActivated and SuggestionSelected events of the view
 * interfaces.
 */
using System;
using System.Windows.Forms;

namespace TypeMock.Productivity.Intellifake.Interfaces
{
    public delegate void ToolTipClickedHandler(object sender, EventArgs args);

    public delegate void SuggestionSelectedHandler(object sender, SuggestionSelectedEventArgs args);
}
