/*
 * Computes where to place a popup relative to the caret, in screen coordinates.
 */
using TypeMock.Productivity.Common.Interfaces;
using TypeMock.Productivity.Common.Model;
using TypeMock.Productivity.Intellifake.Interfaces;


namespace TypeMock.Productivity.Intellifake.Controller
{
    public class ScreenLocationCalculator
    {
        internal ScreenLocation GetLocationForDisplayAboveCaret(ICodeState codeState, IIDEServices ideServices, IDisplayItem form)
        {
            ScreenLocation location = codeState.GetLocationInEditorWindow();
            int calculatedX = location.X;
            // Raises the form by one line plus its own height so it sits above the caret line. For
            // example, caret y 300, line height 16 and form height 100 give y 184.
            int calculatedY = location.Y - ideServices.CodeWindowLineHeight - form.Height;
            return new ScreenLocation(calculatedX, calculatedY);
        }

        public static ScreenLocation GetLocationAboveCurrentLine(ScreenLocation caretLocation, int lineHeight)
        {
            // Moves up by one line only, with x unchanged, so caret (50,300) with line height 16
            // gives (50,284).
            int y = caretLocation.Y - lineHeight;
            return new ScreenLocation(caretLocation.X, y);
        }
    }
}
