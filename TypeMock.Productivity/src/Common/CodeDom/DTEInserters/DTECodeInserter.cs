/*
 * Base for classes that insert text into the active editor document through the Visual Studio
 * automation object. Each helper reads the active document again on every call, so results follow
 * whichever document is active at that moment, not the one active at construction.
 */
using EnvDTE;
using EnvDTE80;
using TypeMock.Productivity.Common.ExtensionMethods.DTE;

namespace TypeMock.Productivity.Common.CodeDom.DTEInserters
{
    abstract class DTECodeInserter
    {
        private readonly DTE2 applicationObject;

        public DTECodeInserter(DTE2 applicationObject)
        {
            this.applicationObject = applicationObject;
        }

        protected TextDocument TextDocument
        {
            get { return applicationObject.ActiveDocument.GetTextDocument(); }
        }

        protected TextSelection TextSelection
        {
            get { return (applicationObject.ActiveDocument.Selection as TextSelection); }
        }

        protected CodeFunction GetCodeFunction()
        {
            var selectedText = (TextSelection) applicationObject.ActiveDocument.Selection;
            VirtualPoint activePoint = selectedText.ActivePoint;
            return activePoint.get_CodeElement((EnvDTE.vsCMElement.vsCMElementFunction)) as
                   CodeFunction;
        }

        protected VirtualPoint GetCursorPoint()
        {
            return TextSelection.ActivePoint;
        }

        /// <summary>
        /// Turns the 1-based character offset of a point into that many minus one spaces, so offset
        /// 9 gives 8 spaces; tabs in the original line are not reproduced.
        /// </summary>
        protected string GetIndentationString(TextPoint originalPointToAlignBy)
        {
            int columnOffset = originalPointToAlignBy.LineCharOffset;
            return string.Empty.PadRight(columnOffset - 1);
        }


    }
}
