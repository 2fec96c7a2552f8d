using EnvDTE80;

namespace TypeMock.Productivity.Common.CodeDom.DTEWrappers {
   /// <summary>
   /// Polls for an open solution to load its code model, and resets it when the solution closes.
   /// </summary>
   public partial class SynchronizationController {
      public SynchronizationController(DTE2 applicationObject) {
         this.applicationObject = applicationObject;
         events = (Events2)applicationObject.Events;
         events.SolutionEvents.AfterClosing += AfterClosingSolution;

         timer = new System.Windows.Forms.Timer { Interval = POLLING_INTERVAL };
         timer.Tick += TimerTick;
         timer.Start();
      }

      /// <summary>
      /// Stops polling and listening, and ends a synchronization still running.
      /// </summary>
      public void Dispose() {
         events.SolutionEvents.AfterClosing -= AfterClosingSolution;
         timer.Stop();
         timer.Dispose();

         if (synchronizationThread != null) {
            synchronizationThread.Abort();
            synchronizationThread = null;
         }
      }
   }
}
