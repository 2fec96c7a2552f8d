/*
 * Add-in entry point. On connection it sets up AddInFacade and the menu buttons. Then, for
 * startup, after-startup and UI-setup modes only, it builds the productivity pieces: file tracing,
 * the IDEServices singleton, the tool-tip form, the suggestion controller and its command, the
 * solution synchronization controller and the event manager. The IDE asks for command status
 * through QueryStatus and runs commands through Exec. OnDisconnection releases what initialization
 * built.
 */
namespace TypeMock.Productivity
{
    using System;
    using System.Reflection;
    using Extensibility;
    using EnvDTE;
    using EnvDTE80;
    using TypeMock.AddIn.Common;
    using TypeMock.AddIn.Infrastructure.ShellConfigItems;
    using TypeMock.Productivity.Common.AddIn.Commands;
    using TypeMock.Productivity.Common.CodeDom.DTEInserters;
    using TypeMock.Productivity.Common.Model;
    using TypeMock.Productivity.Events;
    using TypeMock.Productivity.Intellifake.Controller;
    using TypeMock.Productivity.Intellifake.View;
    using TypeMock.Productivity.Logging;

    public class Connect : IDTExtensibility2, IDTCommandTarget
    {
        private DTE2 applicationObject;
        private AddIn addInInstance;
        private EventManager eventManager;
        private ToolTipForm toolTipForm;
        private TypeMock.Productivity.Common.CodeDom.DTEWrappers.SynchronizationController synchronizationController;

        public Connect()
        {
        }

        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            this.applicationObject = (DTE2)application;
            this.addInInstance = (AddIn)addInInst;

            AddInFacade.Initialize(this.applicationObject);

            var locationSettings = new LocationSettings();
            AddInFacade.CreateMenuButtons(
                                        this.applicationObject,
                                        this.addInInstance,
                                        locationSettings.RootItem,
                                        Assembly.GetExecutingAssembly());

            // Other connect modes skip InitializeProductivityAddIn and leave eventManager,
            // toolTipForm and synchronizationController null, which is why OnDisconnection checks
            // each one for null.
            switch (connectMode)
            {
                case ext_ConnectMode.ext_cm_Startup:
                case ext_ConnectMode.ext_cm_AfterStartup:
                case ext_ConnectMode.ext_cm_UISetup:
                    InitializeProductivityAddIn();
                    break;
            }
        }

        private void InitializeProductivityAddIn()
        {
            // Tracing is set up before anything else here, so TMTrace already has a tracer when
            // the later objects are created.
            InitializeProductivityTrace();
            IDEServices ideServices =
               IDEServices.GetInstance(this.applicationObject);
            this.toolTipForm = new ToolTipForm();
            // The controller is built before the command because the command takes the
            // controller's ShowSuggestions as its action, while the controller gets only the
            // command's name.
            var intellifakeController =
               new IntellifakeController(this.toolTipForm, new SuggestionForm(), ShowSuggestionsCommand.SHOW_SUGGESTION_COMMAND_NAME, ideServices,
                  new DTECodeGenerator(this.applicationObject));
            var showSuggestionsCommand = new ShowSuggestionsCommand(intellifakeController.ShowSuggestions, this.applicationObject,
               this.addInInstance);

            // Registered through the non-UI path, unlike the menu buttons created in OnConnection.
            AddInFacade.AddNonUICommand(showSuggestionsCommand);

            this.synchronizationController = new TypeMock.Productivity.Common.CodeDom.DTEWrappers.SynchronizationController(this.applicationObject);

            // This CodeStateFactory is separate from the one inside IDEServices, and it is the one
            // the event manager receives.
            CodeStateFactory codeStateFactory = new CodeStateFactory(this.applicationObject);

            this.eventManager = new EventManager(this.applicationObject, intellifakeController, codeStateFactory);
        }

        private void InitializeProductivityTrace()
        {
            InitializeFileTracer();
        }

        private void InitializeFileTracer()
        {
            TMTrace.Initialize(new FileTracer());
        }

        /// <summary>
        /// Alternative tracer that writes to the Output window. It reuses an existing pane named
        /// PANE_NAME if it finds one and otherwise adds a new one, so repeated setup does not
        /// create duplicate panes.
        /// </summary>
        private void InitializeDebugTracer()
        {
            var outputWindow = applicationObject.ToolWindows.OutputWindow;
            OutputWindowTracer tracer = new OutputWindowTracer();
            TMTrace.Initialize(tracer);

            foreach (OutputWindowPane outputWindowPane in outputWindow.OutputWindowPanes)
            {
                if (outputWindowPane.Name == OutputWindowTracer.PANE_NAME)
                {
                    tracer.SetPane(outputWindowPane);
                    return;
                }
            }

            tracer.SetPane(outputWindow.OutputWindowPanes.Add(OutputWindowTracer.PANE_NAME));
        }

        public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
        {
            // Every command name is reported as supported and enabled; no per-command check is
            // made.
            status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
        }

        public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
        {
            // Execution passes whole to AddInFacade with the ref arguments, so whether the command
            // counts as handled is decided there.
            AddInFacade.ExecuteButtonCommand(commandName, executeOption, ref varIn, ref varOut, ref handled);
        }

        /// <summary>
        /// eventManager is nulled after disposal, so a second disconnection does not dispose it
        /// again; the tool-tip form and synchronization controller fields stay set.
        /// </summary>
        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            AddInFacade.OnDisconnection(disconnectMode, ref custom, this.addInInstance);
            if (this.eventManager != null)
            {
                this.eventManager.Dispose();
                this.eventManager = null;
            }

            if (this.toolTipForm != null)
                this.toolTipForm.Close();
            if (this.synchronizationController != null)
                this.synchronizationController.Dispose();
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }
    }
}
