using System.Collections.Generic;
using ICSharpCode.SharpDevelop.Dom;
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.Interfaces
{
    public interface IParser
    {
        /// <summary>
        /// Needs the caret both relative to the method body and in the file: one for parsing the
        /// body, the other for resolving against the whole file.
        /// </summary>
        IExpression GetExpressionForLocation(string methodBody, CodeLocation caretLocationRelativeToMethodBody, CodeLocation caretLocationInFile, CodeFile codeFile);

        /// <summary>
        /// Returns the namespaces named by the code's using statements.
        /// Will search until the first namespace declaration.
        /// </summary>
        IEnumerable<string> GetUsingStatements(string code);
        /// <summary>
        /// True when no declaration of the name is found in the method at that location.
        /// </summary>
        bool IsVariableFree(string variableName, string code, CodeLocation location, IProjectContent projectContent);
    }
}
