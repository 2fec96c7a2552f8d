/*
 * Gathers the IDE services the tools rely on: the active text view, the line height and font of
 * the editor, the screen height, the solution folder, looking up and running commands, adding
 * assembly references, and getting a code state at the caret.
 */
using System.Drawing;
using EnvDTE;
using Microsoft.VisualStudio.TextManager.Interop;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace TypeMock.Productivity.Common.Interfaces
{
    public interface IIDEServices
    {
        IVsTextView CurrentTextView { get; }
        int CodeWindowLineHeight { get; }
        string ActiveSolutionFolder { get; }

        string GetShortcutKey(string commandName);
        ICodeState GetCodeStateForCaretLocation();
        void AddReference(IAssemblyReference assemblyReference);
        int GetScreenHeight();
        Font GetTextEditorFont();
        void ExecuteCommand(string commandName, string commandArguments);
    }
}
