/*
 * A display item shown at a screen location with a caption and shortcut key. It can be moved later
 * and raises ToolTipActivated.
 */
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Intellifake.Interfaces
{
    public interface IToolTipDisplay : IDisplayItem
    {
        event ToolTipClickedHandler ToolTipActivated;

        void ShowAtLocation(ScreenLocation location, string caption, string shortcutKey);
        void SetScreenLocation(ScreenLocation value);
    }
}
