using System.Collections.Generic;
using TypeMock.AddIn.Infrastructure.ShellConfigItems;

namespace TypeMock.AddIn.Common
{
    /// <summary>
    /// The add-in's command handlers, keyed by the full command name the IDE passes to Exec.
    /// </summary>
    public static class AddinButtonRegistry
    {
        internal static readonly Dictionary<string, CommandHandler> Handlers = new Dictionary<string, CommandHandler>();

        /// <summary>
        /// The shortcut of the command with that name; null when no such command is recorded.
        /// </summary>
        public static string GetCommandShortcut(string commandName)
        {
            foreach (CommandHandler handler in Handlers.Values)
            {
                if (handler.Name == commandName)
                    return handler.Shortcut;
            }
            return null;
        }
    }
}
