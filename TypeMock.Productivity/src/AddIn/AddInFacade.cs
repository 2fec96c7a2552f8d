using System;
using System.Reflection;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using Microsoft.VisualStudio.CommandBars;
using TypeMock.AddIn.Infrastructure.ShellConfigItems;

namespace TypeMock.AddIn.Common
{
    /// <summary>
    /// Joins the add-in's menu and commands to the IDE and routes Exec to the command handlers.
    /// </summary>
    public static class AddInFacade
    {
        private static DTE2 applicationObject;

        public static void Initialize(DTE2 dte)
        {
            applicationObject = dte;
        }

        /// <summary>
        /// Adds the root menu to the menu bar unless a control with that caption is there.
        /// </summary>
        public static void CreateMenuButtons(DTE2 dte, EnvDTE.AddIn addIn, string rootItem, Assembly assembly)
        {
            CommandBar menuBar = ((CommandBars)dte.CommandBars)["MenuBar"];
            foreach (CommandBarControl control in menuBar.Controls)
            {
                if (control.Caption == rootItem)
                    return;
            }
            var popup = (CommandBarPopup)menuBar.Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing,
                                                               menuBar.Controls.Count + 1, true);
            popup.Caption = rootItem;
        }

        /// <summary>
        /// Creates the handler's named command unless it exists, binds its shortcut in the text
        /// editor and records the handler under the command's full name.
        /// </summary>
        public static void AddNonUICommand(CommandHandler handler)
        {
            Commands2 commands = (Commands2)applicationObject.Commands;
            string fullName = handler.AddInInstance.ProgID + "." + handler.Name;
            Command command;
            try
            {
                command = commands.Item(fullName, -1);
            }
            catch (ArgumentException)
            {
                object[] contextGuids = new object[] { };
                command = commands.AddNamedCommand2(handler.AddInInstance, handler.Name, handler.Name, handler.Name, true, 59,
                    ref contextGuids,
                    (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled,
                    (int)vsCommandStyle.vsCommandStylePictAndText, vsCommandControlType.vsCommandControlTypeButton);
            }
            command.Bindings = new object[] { "Text Editor::" + handler.Shortcut };
            AddinButtonRegistry.Handlers[fullName] = handler;
        }

        public static void ExecuteButtonCommand(string commandName, vsCommandExecOption executeOption, ref object varIn,
                                                ref object varOut, ref bool handled)
        {
            CommandHandler handler;
            if (executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault &&
                AddinButtonRegistry.Handlers.TryGetValue(commandName, out handler))
            {
                handler.Execute();
                handled = true;
            }
        }

        public static void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom, EnvDTE.AddIn addIn)
        {
            AddinButtonRegistry.Handlers.Clear();
        }
    }
}
