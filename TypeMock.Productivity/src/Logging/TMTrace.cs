/*
 * Writes indented, elapsed-time-prefixed trace lines to one ITracer set through Initialize; until
 * then every write, timer and transaction call does nothing. Nested timers share one stack of
 * stopwatches: a start pushes a watch and a stop pops it, so the stack depth sets the indentation
 * and the innermost watch sets the time prefix. LogTransactionTimes starts a timer and returns a
 * disposable whose Dispose adds that timer's elapsed time to a per-text total and stops it, and
 * WriteAggregateTimes prints those totals. Because all callers share the stack, starts and
 * disposes must nest in last-in, first-out order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace TypeMock.Productivity.Logging
{
    public static class TMTrace
    {
        private const string TRANSACTION_START_PREFIX = "[STARTING]";
        private const string TRANSACTION_STOP_PREFIX = "[FINISHED]";

        private static ITracer traceWriter;
        /// <summary>
        /// The top of the stack is the innermost open timer; its depth drives indentation.
        /// </summary>
        private static Stack<Stopwatch> watches = new Stack<Stopwatch>();
        
        #region Performance
        /// <summary>
        /// Keyed by the unformatted text, so one template used with different arguments adds into a
        /// single total.
        /// </summary>
        private static Dictionary<string, TimeSpan> aggregateTransactionTime = new Dictionary<string, TimeSpan>();
        public class TimedTransactionTrace : IDisposable
        {
            private readonly string text;
            private readonly object[] formatArgs;

            public TimedTransactionTrace(string text, params object[] formatArgs)
            {
                this.text = text;
                this.formatArgs = formatArgs;
            }

            #region IDisposable Members

            public void Dispose()
            {
                if (!aggregateTransactionTime.ContainsKey(text))
                {
                    aggregateTransactionTime.Add(text, new TimeSpan(0));
                }
                // The elapsed time is read with Peek before WriteAndStopTimer pops the watch;
                // reversing these steps would read the enclosing timer instead.
                aggregateTransactionTime[text] = aggregateTransactionTime[text] + watches.Peek().Elapsed;

                WriteAndStopTimer(TRANSACTION_STOP_PREFIX + text, formatArgs);
            }

            #endregion
        }

        /// <summary>
        /// Returned when no tracer is set, so using blocks still compile and work, and no Dispose
        /// tries to pop a watch that was never pushed.
        /// </summary>
        public class EmptyTrace : IDisposable
        {
            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion
        }
        #endregion
        public static void Initialize(ITracer tracer)
        {
            traceWriter = tracer;
        }

        public static void WriteLine(string text, params object[] formatArgs)
        {
            if (traceWriter == null) return;

            string elapsedPrefix = String.Empty;
            if (watches.Count > 0) // this indicates if this is the immediate watch
            {
                elapsedPrefix = watches.Peek().Elapsed + ": ";

            }
            // Two spaces per open timer; with two timers open the line is indented four spaces.
            string indentation = String.Empty.PadRight(watches.Count * 2);

            // The indentation is joined to the format text before String.Format, and the finished
            // line goes through "{0}" so braces it contains are not read again as placeholders;
            // literal braces in text itself still need doubling.
            traceWriter.WriteLine("{0}", elapsedPrefix + String.Format(indentation + text, formatArgs));
        }

        public static void WriteAndStartTimer(string text, params object[] formatArgs)
        {
            if (traceWriter == null) return;

            Stopwatch newWatch = new Stopwatch();
            // The watch is pushed before writing, so the start line is already indented one level
            // deeper and shows the new watch's near-zero time.
            watches.Push(newWatch);
            newWatch.Start();
            WriteLine(text, formatArgs);
        }

        public static void WriteAndStopTimer(string text, params object[] formatArgs)
        {
            if (traceWriter == null) return;
            // The line is written before the pop, so the finish line gets the same indentation as
            // its matching start line.
            WriteLine(text, formatArgs);
            Stopwatch watch = watches.Pop();
            watch.Stop();
        }

        public static IDisposable LogTransactionTimes(string text, params object[] formatArgs)
        {
            if (traceWriter == null)
            {
                return new EmptyTrace();
            }
            WriteAndStartTimer(TRANSACTION_START_PREFIX + text, formatArgs);
            return new TimedTransactionTrace(text, formatArgs);
        }


        public static void WriteAggregateTimes()
        {
            if (traceWriter == null) return;

            foreach (KeyValuePair<string, TimeSpan> kvp in aggregateTransactionTime)
            {
                traceWriter.WriteLine("*** {0} took {1}", kvp.Key, kvp.Value);
            }
        }
    }
}
