/*
 * Exposes the code at an editor location: the current method, a code DOM explorer, the expression
 * at that point, its screen position, the file's using namespaces and a check on variable names.
 */
using System.Collections.Generic;
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.Interfaces
{
    public interface ICodeState
    {
        ICodeDomExplorer CodeDomExplorer { get; }
        IMethod CurrentMethod { get; }

        IExpression ExtractCurrentExpression();
        ScreenLocation GetLocationInEditorWindow();
        IEnumerable<string> GetUsingStatements();
        /// <summary>
        /// Answers whether the given name is still unused at this location.
        /// </summary>
        bool IsVariableFree(string variableName);
    }
}
