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
        /// Accepts the full or the short command name; null when no such command is recorded.
        /// </summary>
        public static string GetCommandShortcut(string commandName)
        {
            foreach (KeyValuePair<string, CommandHandler> pair in Handlers)
            {
                if (pair.Key == commandName || pair.Value.Name == commandName)
                    return pair.Value.Shortcut;
            }
            return null;
        }
    }
}
