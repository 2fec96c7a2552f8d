/*
 * Inserts text at the very start of the base class's text document, making it the inserter for a
 * file's first line.
 */
using EnvDTE80;
using TypeMock.Productivity.Common.Interfaces;

namespace TypeMock.Productivity.Common.CodeDom.DTEInserters {
   using System;

   class FileStartInserter : DTECodeInserter, ICodeInserter {
      public FileStartInserter(DTE2 applicationObject) : base(applicationObject) {
      }

      #region ICodeInserter Members

      public void FormattedInsert(string text) {
         var insertPoint = TextDocument.CreateEditPoint(TextDocument.StartPoint);
         // The appended newline puts the text on a line of its own, so inserting "using X;" pushes
         // the old first line down instead of joining it.
         insertPoint.Insert(text + Environment.NewLine);
      }

      #endregion
   }
}
