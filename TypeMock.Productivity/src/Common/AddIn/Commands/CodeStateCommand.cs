/*
 * Runs a caller-supplied action against the code state at the editor's caret: the constructor
 * hands the name and shortcut to the base command and builds a factory from the application
 * object, and each Execute asks that factory for a fresh state and passes it to the action.
 */
using System;
using EnvDTE;
using EnvDTE80;
using TypeMock.AddIn.Infrastructure.ShellConfigItems;
using TypeMock.Productivity.Common.Interfaces;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.AddIn.Commands
{
    public class CodeStateCommand : CommandHandler
    {
        private readonly Action<ICodeState> action;

        private readonly CodeStateFactory codeStateFactory;




        public CodeStateCommand(string commandName, string keyboardShortcut, Action<ICodeState> action,
                                DTE2 applicationObject, EnvDTE.AddIn addInInstance) :
                                     base(commandName, keyboardShortcut, applicationObject, addInInstance)

        {
            this.action = action;
            codeStateFactory = new CodeStateFactory(applicationObject);
        }


        public override void Execute()
        {
            ICodeState state = codeStateFactory.CreateForCaretLocation();
            action(state);
        }
    }
}
