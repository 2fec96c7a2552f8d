/*
 * Trace sink that appends lines to a log file. Logging turns on only when Core supplies a log
 * directory and its VisualStudioWithLog flag is set, and any failure turns it off for good.
 */
using System;
using System.IO;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Logging
{
    public class FileTracer : ITracer
    {
        private const string LOG_FILE_NAME = "\\Typhoon-{0}.log";
        private const string DATE_OUTPUT_FORMAT = "dd-MM-yy-HH-mm-ss";
        private string logFileName;
        private bool logEnabled;

        public FileTracer()
        {
            try
            {
                Core core = new Core();
                this.logFileName = core.VisualStudioLog;
                if (!String.IsNullOrEmpty(this.logFileName))
                {
                    // The name gets a backslash, "Typhoon-" and the creation time, so each tracer
                    // instance writes a file of its own.
                    this.logFileName += String.Format(LOG_FILE_NAME, DateTime.Now.ToString(DATE_OUTPUT_FORMAT));
                    this.logEnabled = core.VisualStudioWithLog;
                }
            }
            catch (Exception)
            {
                // A failure while reading the settings leaves logging off rather than failing
                // construction.
                this.logEnabled = false;
            }
        }

        public void WriteLine(string text, params object[] formatArgs)
        {
            try
            {
                if (!logEnabled)
                    return;

                // The file is opened in append mode and closed again on every call; the first
                // write error disables all later writes.
                using (var writer = new StreamWriter(this.logFileName, true))
                {
                    writer.WriteLine(text, formatArgs);
                }
            }
            catch (Exception)
            {
                this.logEnabled = false;
            }
        }
    }
}
