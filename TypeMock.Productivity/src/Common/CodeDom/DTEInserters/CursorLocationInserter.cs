/*
 * Inserts text into the active editor at the caret: the base class supplies the caret point, and a
 * new edit point made from that point receives the text as given.
 */
using EnvDTE80;
using TypeMock.Productivity.Common.Interfaces;

namespace TypeMock.Productivity.Common.CodeDom.DTEInserters
{
    internal class CursorLocationInserter : DTECodeInserter, ICodeInserter
    {
        public CursorLocationInserter(DTE2 applicationObject) : base(applicationObject)
        {
        }

        public void FormattedInsert(string text)
        {

            var editPoint = GetCursorPoint().CreateEditPoint();
            editPoint.Insert(text);
        }
    }
}
