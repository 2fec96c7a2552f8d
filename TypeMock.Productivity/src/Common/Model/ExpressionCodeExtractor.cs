/*
 * Cuts the text between two locations out of a block of code. Lines and columns are 1-based and
 * the end column is exclusive. Extract splits the code into lines and picks the single-line or the
 * multiline path. The multiline path joins three parts: the tail of the first line, the whole
 * lines in between, and the head of the last line. It rejoins them with the platform newline, so
 * the result's line endings may differ from the input's.
 */
using System;

namespace TypeMock.Productivity.Common.Model
{
    public class ExpressionCodeExtractor
    {
        public string Extract(CodeLocation startLocation, CodeLocation endLocation, string code)
        {
            // Splits on both Windows and bare line-feed endings, whatever the platform's own.
            string[] lines = code.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            // Example: start (3,5) and end (3,9) give lines[2].Substring(4, 4), which is columns 5
            // to 8.
            if (startLocation.Line == endLocation.Line)
            {
                return ExtractSingleLineCode(startLocation, endLocation, lines);
            }
            return ExtractMultilineCode(startLocation, endLocation, lines);
        }

        private static string ExtractSingleLineCode(CodeLocation startLocation, CodeLocation endLocation, string[] lines)
        {
            var line = lines[startLocation.Line - 1];
            var length = endLocation.Column - startLocation.Column;
            return line.Substring(startLocation.Column - 1, length);
        }

        private static string ExtractMultilineCode(CodeLocation startLocation, CodeLocation endLocation, string[] lines)
        {
            var length = endLocation.Line - startLocation.Line + 1;
            var segment = new string[length];

            segment[0] = ExtractFirstLine(startLocation, lines);

            // The loop index is the 0-based array index of each middle line. It stays empty when
            // the two lines are adjacent.
            for (int i = startLocation.Line; i < endLocation.Line - 1; i++)
            {
                var segmentIndex = i - startLocation.Line + 1;
                segment[segmentIndex] = lines[i];
            }

            segment[endLocation.Line - startLocation.Line] = ExtractEndLine(endLocation, lines);
            return string.Join(Environment.NewLine, segment);
        }

        private static string ExtractFirstLine(CodeLocation startLocation, string[] lines)
        {
            return lines[startLocation.Line - 1].Substring(startLocation.Column - 1);
        }

        private static string ExtractEndLine(CodeLocation endLocation, string[] lines)
        {
            var endline = endLocation.Line - 1;
            var endlineLength = lines[endline].Length;
            // Clamps an end column that lies past the end of the line to the line's length.
            var length = System.Math.Min(endlineLength, endLocation.Column - 1);
            return lines[endline].Substring(0, length);
        }
    }
}
