/*
 * Reads the caret of the active document from the active point of its text selection, as the
 * one-based line and character offset that DTE reports.
 */
using EnvDTE;
using EnvDTE80;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.ExtensionMethods.DTE
{
    public static class DTE2Extensions
    {
        public static CodeLocation GetCurrentCodeLocation(this DTE2 applicationObject)
        {
            var selection = applicationObject.ActiveDocument.Selection as TextSelection;
            return new CodeLocation(selection.ActivePoint.Line, selection.ActivePoint.LineCharOffset);
        }
    }
}
