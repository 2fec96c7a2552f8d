using EnvDTE80;

namespace TypeMock.AddIn.Infrastructure.ShellConfigItems
{
    /// <summary>
    /// A named IDE command with its key binding; Execute runs when the IDE invokes it.
    /// </summary>
    public abstract class CommandHandler
    {
        protected CommandHandler(string commandName, string keyboardShortcut, DTE2 applicationObject, EnvDTE.AddIn addInInstance)
        {
            Name = commandName;
            Shortcut = keyboardShortcut;
            ApplicationObject = applicationObject;
            AddInInstance = addInInstance;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Key binding in the text editor, e.g. "Alt+/".
        /// </summary>
        public string Shortcut { get; private set; }

        public DTE2 ApplicationObject { get; private set; }

        public EnvDTE.AddIn AddInInstance { get; private set; }

        public abstract void Execute();
    }
}
