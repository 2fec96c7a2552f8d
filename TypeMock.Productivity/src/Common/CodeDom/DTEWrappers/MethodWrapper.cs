/*
 * Adapts an automation-model function to IMethod. Body text, attributes and namespace are read
 * from the live code model on every access, so they reflect the current editor contents.
 * GetLocationRelativeToMethodBody converts file coordinates into coordinates counted from the
 * start of that body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using TypeMock.Productivity.Common.ExtensionMethods.DTE;
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using TypeMock.Productivity.Common.Model;
using TypeMock.Productivity.Intellifake.Interfaces.CodeDom;
using TypeMock.Productivity.Logging;

namespace TypeMock.Productivity.Common.CodeDom.DTEWrappers
{
    public class MethodWrapper : IMethod
    {
        private readonly CodeFunction2 method;

        public MethodWrapper(CodeFunction2 method)
        {
            this.method = method;
        }

        public IEnumerable<IAttribute> Attributes
        {
            get
            {
                IEnumerable<CodeAttribute2> attributes = method.Attributes.Cast<CodeAttribute2>();
                // Deferred: attributes are wrapped only when the sequence is enumerated, and again
                // on each enumeration.
                return attributes.Select(attribute => DTEDomFactory.CreateAttribute(attribute));
            }
        }

        public string Body
        {
            get
            {
                TextPoint startPoint = method.GetStartPoint(vsCMPart.vsCMPartBody);
                TextPoint endPoint = method.GetEndPoint(vsCMPart.vsCMPartBody);

                EditPoint bodyStartEditPoint = startPoint.CreateEditPoint();

                return bodyStartEditPoint.GetText(endPoint);
            }
        }

        public bool IsEmpty
        {
            // True for an empty body and for a body made only of whitespace.
            get { return Body.Trim() == string.Empty; }
        }

        public string Namespace
        {
            get
            {
                // A failure here, such as a parent that is not a CodeClass2, is logged and becomes
                // an empty namespace instead of propagating.
                try
                {
                    var codeClass = (CodeClass2)method.Parent;
                    return codeClass.Namespace == null ? String.Empty : codeClass.Namespace.FullName;
                }
                catch (Exception e)
                {
                    TMTrace.WriteLine("Exception thrown on current method namespace: {0}",e.ToString());
                }
                return String.Empty;
            }
        }

        public CodeLocation GetLocationRelativeToMethodBody(CodeLocation location)
        {
            TextPoint startPoint = method.GetStartPoint(vsCMPart.vsCMPartBody);

            int line = location.Line - startPoint.Line + 1;

            int column = location.Column;
            // The column is shifted only when the body starts past the first character: a body at
            // offset 5 and column 9 give column 4, while offset 1 leaves the column unchanged.
            if(startPoint.LineCharOffset > 1)
            {
                column -= startPoint.LineCharOffset;
            }

            return new CodeLocation(line, column);
        }
    }
}
