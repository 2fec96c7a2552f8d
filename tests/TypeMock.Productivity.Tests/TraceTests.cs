/*
 * Checks tracing end to end: registry values point the log at a fresh temp directory, two lines
 * are traced, and the one log file must hold exactly those lines.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using TypeMock.Productivity.Logging;
using Xunit;

namespace TypeMock.Productivity.Tests
{
    /// <summary>
    /// The trace as Connect sets it up: TMTrace writing through a FileTracer into VSLogDir.
    /// </summary>
    public class TraceTests
    {
        [Fact]
        public void A_traced_value_with_braces_is_written_as_it_is_and_tracing_goes_on()
        {
            // A GUID-named directory keeps other runs' logs out, so the lookup below sees only
            // this test's file.
            string logs = Path.Combine(Path.GetTempPath(), "trace-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(logs);
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\TypeMock\TypeMock.NET"))
            {
                key.SetValue("VSLogLevel", "3");
                key.SetValue("VSLogDir", logs);
            }
            try
            {
                TMTrace.Initialize(new FileTracer());
                // The braces in the argument must come out unchanged, and the next call must still
                // be written.
                TMTrace.WriteLine("Adding DirectoryCatalog from path {0}", "/opt/{tools}/Extensions");
                TMTrace.WriteLine("Synchronizing project {0}", "Shop.Tests");
            }
            finally
            {
                // Runs even if tracing throws, resetting the tracer and removing the level value.
                TMTrace.Initialize(null);
                using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\TypeMock\TypeMock.NET"))
                    key.DeleteValue("VSLogLevel");
            }
            // Single throws unless exactly one file matches; the lines must match in order, with
            // nothing extra.
            Assert.Equal(new[] { "Adding DirectoryCatalog from path /opt/{tools}/Extensions", "Synchronizing project Shop.Tests" },
                         File.ReadAllLines(Directory.GetFiles(logs, "Typhoon-*.log").Single()));
        }
    }
}
