/*
 * Answers questions about the editor through the DTE automation model: the active document's text,
 * the function around the caret, the caret's pixel position and the line height. The location
 * given at construction is only returned by Location. The other members read the live selection of
 * the active document each time they are called.
 */
using System.Drawing;
using EnvDTE;
using EnvDTE80;
using IVsTextView = Microsoft.VisualStudio.TextManager.Interop.IVsTextView;
using POINT = Microsoft.VisualStudio.OLE.Interop.POINT;
using TypeMock.Productivity.Common.CodeDom.DTEWrappers;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.Model
{
    public class DTECodeState
    {
        private readonly DTE2 applicationObject;
        private readonly CodeLocation location;

        public DTECodeState(DTE2 applicationObject, CodeLocation location)
        {
            this.applicationObject = applicationObject;
            this.location = location;
        }

        public CodeFile CurrentCodeFile
        {
            get
            {
                string filename = applicationObject.ActiveDocument.FullName;
                // The whole document text is read from its start point to its end point, giving
                // the content as it is in the editor, whether saved or not.
                TextDocument textDocument = (applicationObject.ActiveDocument.Selection as TextSelection).ActivePoint.Parent;
                EditPoint editPoint = textDocument.StartPoint.CreateEditPoint();

                TextPoint endPoint = textDocument.EndPoint;

                string text = editPoint.GetText(endPoint);
                return new CodeFile(filename, text);
            }
        }

        public bool IsCurrentlyInMethod
        {
            get
            {
                // Asks for the function that encloses the active point. Any other result,
                // including null, counts as not being in a method.
                CodeElement codeElement = CurrentSelection.ActivePoint.get_CodeElement(vsCMElement.vsCMElementFunction);
                if (codeElement as CodeFunction2 != null)
                {
                    return true;
                }
                return false;
            }
        }

        private TextSelection CurrentSelection
        {
            get { return applicationObject.ActiveDocument.Selection as TextSelection; }
        }

        public CodeLocation Location
        {
            get { return location; }
        }

        public IMethod CurrentMethod
        {
            get
            {
                // Same lookup as IsCurrentlyInMethod, but it returns a wrapper, or null when the
                // caret is outside a function.
                var codeElement = CurrentSelection.ActivePoint.get_CodeElement(vsCMElement.vsCMElementFunction);

                if (codeElement as CodeFunction2 == null)
                {
                    return null;
                }

                return DTEDomFactory.CreateMethod(codeElement as CodeFunction2);
            }
        }

        public Point GetLocationInEditorWindow()
        {
            // The coordinates come from the current text view, so they are relative to that view's
            // window.
            IVsTextView textView = IDEServices.GetInstance(applicationObject).CurrentTextView;
            VirtualPoint virtualPoint = CurrentSelection.ActivePoint;
            // A one-element array is used because GetPointOfLineColumn writes its result into an
            // array that the caller supplies.
            POINT[] point = new POINT[1];

            textView.GetPointOfLineColumn(virtualPoint.Line, virtualPoint.LineCharOffset, point);
            
            return new Point(point[0].x, point[0].y);
        }

        public int LineHeight
        {
            get
            {
                IVsTextView textView = IDEServices.GetInstance(applicationObject).CurrentTextView;
                int lineHeight;
                textView.GetLineHeight(out lineHeight);
                return lineHeight;
            }
        }

        public Project CurrentProject
        {
            get { return applicationObject.ActiveDocument.ProjectItem.ContainingProject; }
        }
    }
}
