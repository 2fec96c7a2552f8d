/*
 * Inserts a line of text at the start of the body of the method holding the caret. The text goes
 * after the body's leading indentation and is followed by a line break plus that same indentation,
 * so the code already there moves down one line and keeps its alignment.
 */
using System.Text.RegularExpressions;
using EnvDTE;
using EnvDTE80;
using TypeMock.Productivity.Common.ExtensionMethods.DTE;
using TypeMock.Productivity.Common.Interfaces;

namespace TypeMock.Productivity.Common.CodeDom.DTEInserters
{
    class MethodStartInserter : DTECodeInserter, ICodeInserter
    {
        /// <summary>
        /// The character class holds no line breaks, so a match at position zero covers only the
        /// leading spaces and tabs of the first body line, and it may be empty.
        /// </summary>
        private static readonly Regex findWhiteSpacesRegex = new Regex(@"[ \t\f\v]*", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public MethodStartInserter(DTE2 applicationObject) : base(applicationObject)
        { }

        public void FormattedInsert(string text)
        {
            CodeFunction method = GetCodeFunction();
            TextPoint startPoint = method.GetStartPoint(vsCMPart.vsCMPartBody);
            TextPoint endPoint = method.GetEndPoint(vsCMPart.vsCMPartBody);

            var editStartPoint = startPoint.CreateEditPoint();
            string methodText = editStartPoint.GetText(endPoint);
            string whiteSpaces = GetWhiteSpacesAtBeginningOfCode(methodText);

            // Offsets are 1-based, so four leading spaces give offset 5, the first character after
            // the indentation.
            var offsetForStartOfCodeInsertion = whiteSpaces.Length + 1;
            editStartPoint.MoveToLineAndOffset(editStartPoint.Line, offsetForStartOfCodeInsertion);
            editStartPoint.Insert(text + System.Environment.NewLine + whiteSpaces);
        }

        private static string GetWhiteSpacesAtBeginningOfCode(string methodText)
        {
            var spacesMatch = findWhiteSpacesRegex.Match(methodText);
            return spacesMatch.ToString();
        }
    }
}
