/*
 * Reads an EnvDTE document's path and full text and packs them into a CodeFile for the code model.
 */
using System.IO.IsolatedStorage;
using TypeMock.Productivity.Common.Model;
using EnvDTE;

namespace TypeMock.Productivity.Common.ExtensionMethods.DTE {
   public static class DocumentExtensions {
      private const string CLASSNAME_TEXT_DOCUMENT = "TextDocument";

      public static CodeFile GetCodeFile(this Document activeDocument) {
         var textDocument = GetTextDocument(activeDocument);
         string filePath = activeDocument.FullName;
         string content = GetContent(textDocument);

         return new CodeFile(filePath, content);
      }

      /// <summary>
      /// The "TextDocument" object view exists only for text documents; for any other kind the
      /// as-cast yields null, and GetCodeFile then fails inside GetContent.
      /// </summary>
      public static TextDocument GetTextDocument(this Document activeDocument) {
         return activeDocument.Object(CLASSNAME_TEXT_DOCUMENT) as TextDocument;
      }

      /// <summary>
      /// An edit point at StartPoint, read up to EndPoint, returns the whole document text.
      /// </summary>
      public static string GetContent(this TextDocument textDocument) {
         EditPoint startPoint = textDocument.CreateEditPoint(textDocument.StartPoint);
         return startPoint.GetText(textDocument.EndPoint);
      }
   }
}
