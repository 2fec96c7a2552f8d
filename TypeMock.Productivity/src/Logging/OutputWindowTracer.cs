/*
 * Trace sink that writes formatted lines to an IDE Output window pane; until SetPane supplies a
 * pane, WriteLine drops everything.
 */
namespace TypeMock.Productivity.Logging
{
    using EnvDTE;

    public class OutputWindowTracer : ITracer
    {
        public const string PANE_NAME = "Typemock Productivity";
        private OutputWindowPane outputPane;

        public void SetPane(OutputWindowPane pane)
        {
            outputPane = pane;
        }

        public void WriteLine(string text, params object[] formatArgs)
        {
            if (outputPane == null)
                return;

            // The text is formatted with formatArgs first, and the newline is written as a
            // separate string.
            outputPane.OutputString(System.String.Format(text, formatArgs));
            outputPane.OutputString(System.Environment.NewLine);
        }
    }
}
