/*
 * Inserts text directly above the current function, before any attributes it already has, so a new
 * attribute goes first in the list.
 */
using System;
using EnvDTE;
using EnvDTE80;
using TypeMock.Productivity.Common.Interfaces;

namespace TypeMock.Productivity.Common.CodeDom.DTEInserters
{
    internal class AttributeInserter : DTECodeInserter, ICodeInserter
    {
        public AttributeInserter(DTE2 applicationObject) : base(applicationObject)
        {
        }

        public void FormattedInsert(string text)
        {
            var codeFunction = GetCodeFunction();
            var startPoint = codeFunction.GetStartPoint(vsCMPart.vsCMPartWholeWithAttributes);
            var editPoint = startPoint.CreateEditPoint();
            var indentation = GetIndentationString(startPoint);
            // The indentation goes after the line break so the pushed-down line keeps its indent.
            // For example, with "[Test]" and four spaces, "[Test]" + newline + four spaces is
            // inserted at the start point.
            var fullText = $"{text}{Environment.NewLine}{indentation}";
            editPoint.Insert(fullText);
        }
    }
}
