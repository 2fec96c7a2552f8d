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
        /// Returns the namespaces that are defined in this compilation unit.
        /// Will search until the first namespace declaration.
        /// </summary>
        IEnumerable<string> GetUsingStatements(string code);
        /// <summary>
        /// Resolves the name against the project content, so declarations in the surrounding scope
        /// count as well.
        /// </summary>
        bool IsVariableFree(string variableName, string code, CodeLocation location, IProjectContent projectContent);
    }
}
