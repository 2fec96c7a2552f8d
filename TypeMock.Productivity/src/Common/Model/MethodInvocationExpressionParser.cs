/*
 * Finds where the first "(" sits in an expression that may span lines, as a line index and a
 * column within that line.
 */
using System;
using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Ast;
using System.Linq;
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using TypeMock.Productivity.Common.Interfaces;

namespace TypeMock.Productivity.Common.Model
{
    public class MethodInvocationExpressionParser
    {
        public static LocationDistance DistanceToFirstParenthesis(string expression)
        {
            string[] linesInExpression = expression.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            int parenLine = Array.FindIndex(linesInExpression, (line) => line.Contains("("));
            return new LocationDistance(parenLine, linesInExpression[parenLine].IndexOf('('));
        }
    }
}
