/*
 * Fixes the command name and its Alt+/ key binding, and leaves CodeStateCommand to build the
 * caret's code state and hand it to the action the caller supplies, so the suggestion logic itself
 * lives in that action.
 */
using System;
using EnvDTE;
using EnvDTE80;
using TypeMock.Productivity.Common.Interfaces;

namespace TypeMock.Productivity.Common.AddIn.Commands
{
    /// <summary>
    /// The command will act when user request to see suggestions
    /// </summary>
    internal class ShowSuggestionsCommand : CodeStateCommand
    {
        internal const string SHOW_SUGGESTION_COMMAND_NAME = "ShowSuggestions";
        private const string SHOW_SUGGESTION_SHORTCUT = "Alt+/";

        public ShowSuggestionsCommand(Action<ICodeState> action, DTE2 applicationObject, EnvDTE.AddIn addInInstance) :
            base(SHOW_SUGGESTION_COMMAND_NAME, SHOW_SUGGESTION_SHORTCUT, action, applicationObject, addInInstance)
        {
        }


    }
}
