using System;
using EnvDTE;

namespace TypeMock.Productivity.Common.CodeDom.DTEInserters
{
    /// <summary>
    /// Saves the selection position, shifted by a line offset, at construction.
    /// On dispose moves the selection back to the saved position.
    /// </summary>
    public class TextSelectionSnapshot : IDisposable
    {
        private readonly int savedLine;
        private readonly int savedColumn;

        private readonly TextSelection textSelection;

        public TextSelectionSnapshot(TextSelection textSelection) : this(textSelection, 0)
        {
        }

        /// <summary>
        /// A non-zero lineOffset sets the restore point that many lines away from the current one.
        /// For example, with the caret on line 10 and an offset of 2, dispose moves it to line 12
        /// at the same column.
        /// </summary>
        public TextSelectionSnapshot(TextSelection textSelection, int lineOffset)
        {
            savedLine = textSelection.CurrentLine + lineOffset;
            savedColumn = textSelection.CurrentColumn;

            this.textSelection = textSelection;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Moves the caret without extending the selection, which clears any selected text.
            textSelection.MoveToLineAndOffset(savedLine, savedColumn, false);
        }

        #endregion
    }
}
