/*
 * Holds the parser cache folder and the project synchronizers for the open solution in static
 * state shared by the whole process. InitializeSynchronization must run first: it creates the
 * mapper, factory and solution synchronizer, synchronizes all test projects and only then sets
 * FinishedLoadingCodeDOM. RefreshActiveProject and SynchronizeCurrentCodeFile reuse those fields
 * and throw NullReferenceException if called earlier. Reset disposes the mapper and clears the
 * flag but keeps the solution and factory references.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using Thread = System.Threading.Thread;
using EnvDTE;
using TypeMock.Productivity.Common.ExtensionMethods.Common;
using TypeMock.Productivity.Common.ExtensionMethods.DTE;
using TypeMock.Productivity.Common.Model;
using TypeMock.Productivity.Logging;

namespace TypeMock.Productivity.Common.Synchronization
{
    public class SolutionSynchronizer
    {
        private const string CACHE_FOLDER_NAME = "ParserCache";
        private static Solution currentSolution;
        private static ProjectSynchronizerFactory synchronizerFactory;
        private static DTESolutionSynchronizer dteSolutionSynchronizer;
        public static ProjectMapper Mapper { get; private set; }
        public static bool FinishedLoadingCodeDOM { get; private set; }

        [STAThread]
        public static void InitializeSynchronization(Solution solution)
        {
            try
            {
                Mapper = new ProjectMapper();
                string storagePath = GetOrCreateCacheFolderPath();
                synchronizerFactory = new ProjectSynchronizerFactory(Mapper, storagePath);
                dteSolutionSynchronizer = new DTESolutionSynchronizer(synchronizerFactory);
                currentSolution = solution;

                // If this throws, FinishedLoadingCodeDOM stays false while the fields set above
                // remain assigned.
                dteSolutionSynchronizer.SynchronizeAllTestProjects(currentSolution);
                TMTrace.WriteAggregateTimes();

                FinishedLoadingCodeDOM = true;
            }
            catch (ThreadAbortException)
            {
                TMTrace.WriteLine("Aborting solution synchronization");
                // Cancels the pending abort on this thread so it keeps running; the loading flag
                // stays false.
                Thread.ResetAbort();
            }
            catch (Exception e)
            {
                // Any other exception is logged and swallowed, so FinishedLoadingCodeDOM is the
                // only sign that loading failed.
                TMTrace.WriteLine("FATAL ERROR: failed synchronizing solution. Exception details: {0}", e);
            }
        }

        public static void RefreshActiveProject()
        {
            using (TMTrace.LogTransactionTimes("Refresh code DOM synchronization"))
            {
                dteSolutionSynchronizer.SynchronizeActiveProject(currentSolution);
            }
            TMTrace.WriteAggregateTimes();
        }

        public static string GetOrCreateCacheFolderPath()
        {
            // Uses machine-scoped isolated storage for this assembly. The folder is created inside
            // the store by its relative name, and its full path is returned whether it already
            // existed or not.
            using (var isolatedStorageFile = IsolatedStorageFile.GetMachineStoreForAssembly())
            {
                var basePath = isolatedStorageFile.GetPath();
                string cacheFolderPath = Path.Combine(basePath, CACHE_FOLDER_NAME);
                if (!Directory.Exists(cacheFolderPath))
                {
                    isolatedStorageFile.CreateDirectory(CACHE_FOLDER_NAME);
                }
                return cacheFolderPath;
            }
        }

        public static void Reset()
        {
            FinishedLoadingCodeDOM = false;
            if (Mapper != null)
            {
                Mapper.Dispose();
                Mapper = null;
            }
        }

        public static void SynchronizeCurrentCodeFile()
        {
            // Updates only the active document's file, using the synchronizer that the factory
            // returns for the active project.
            var currentProject = currentSolution.GetActiveProject();
            ProjectSynchronizer synchronizer = synchronizerFactory.GetOrCreateSynchronizer(currentProject);
            var activeDoc = currentSolution.DTE.ActiveDocument;
            var file = activeDoc.GetCodeFile();
            synchronizer.UpdateCodeFile(file);
        }
    }
}
