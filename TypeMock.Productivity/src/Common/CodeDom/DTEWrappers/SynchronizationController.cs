/*
 * Restarts solution synchronization whenever a solution is closed. After a close it stops any
 * running worker thread, resets SolutionSynchronizer and starts a Windows Forms timer. Each tick
 * polls for an open, saved solution. Once it finds one, it starts a background thread running
 * InitializeSynchronization and stops the timer.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using EnvDTE80;
using TypeMock.Productivity.Common.Synchronization;


namespace TypeMock.Productivity.Common.CodeDom.DTEWrappers {
   public partial class SynchronizationController : IDisposable {
      private const int POLLING_INTERVAL = 1000;
      private readonly DTE2 applicationObject;
      private readonly Events2 events;
      private readonly System.Windows.Forms.Timer timer;
      private Thread synchronizationThread;

      /// <summary>
      /// Aborting the old thread before Reset keeps it from carrying on initialization against
      /// state that Reset has just cleared.
      /// </summary>
      private void AfterClosingSolution() {
         if (synchronizationThread != null) {
            synchronizationThread.Abort();
            synchronizationThread = null;
         }

         SolutionSynchronizer.Reset();

         timer.Start();
      }

      /// <summary>
      /// An exception is only written to the console; the timer keeps running, so the next tick
      /// retries.
      /// </summary>
      private void TimerTick(object sender, EventArgs e) {
         try {
            var initialized = TryLoadingSolution();
            if (initialized)
               timer.Stop();
         } catch (Exception exc) {
            Console.WriteLine(exc);
         }
      }

      /// <summary>
      /// Returns true as soon as the worker thread starts, not when initialization finishes. A
      /// closed or never-saved solution (empty FileName) returns false, so polling continues.
      /// </summary>
      private bool TryLoadingSolution() {
         var solution = applicationObject.Solution;
         if (solution.IsOpen && !String.IsNullOrEmpty(solution.FileName)) {
            synchronizationThread = new Thread(() => {
                                                  SolutionSynchronizer.InitializeSynchronization(solution);
                                               });
            synchronizationThread.Start();
            return true;
         }

         return false;
      }
   }
}
