/*
 * Runs project synchronization over a solution, either for all of its test projects or for the
 * project of the active document, creating one DTEProjectSynchronizer per project. Each pass is
 * wrapped in a timed log transaction and logs the names of the projects it found.
 */
using System.Linq;
using EnvDTE;
using TypeMock.Productivity.Common.ExtensionMethods.DTE;
using TypeMock.Productivity.Common.Model;
using TypeMock.Productivity.Logging;

namespace TypeMock.Productivity.Common.Synchronization
{
    public class DTESolutionSynchronizer
    {
        private readonly ProjectSynchronizerFactory projectSynchronizerFactory;

        public DTESolutionSynchronizer(ProjectSynchronizerFactory projectSynchronizerFactory)
        {
            this.projectSynchronizerFactory = projectSynchronizerFactory;
        }

        public void SynchronizeAllTestProjects(Solution solution)
        {
            using (TMTrace.LogTransactionTimes("Synchronizing All Projects"))
            {
                var allProjects = solution.GetAllProjects();


                var foundProjects = allProjects.Select(project => project.Name).ToArray();
                TMTrace.WriteLine("** Found following projects: {0}", string.Join(", ", foundProjects));

                // Deferred: this query walks the solution again and re-checks references each time
                // it is enumerated, here once for the log and again in the loop.
                var testProjects = allProjects.Where(project => project.IsTestProject());
                var foundTestProjects = testProjects.Select(project => project.Name).ToArray();
                TMTrace.WriteLine("** Found following test projects: {0}", string.Join(", ", foundTestProjects));



                foreach (Project testProject in testProjects)
                {
                    var synchronizer = new DTEProjectSynchronizer(testProject, projectSynchronizerFactory);
                    synchronizer.Synchronize();
                }
            }
        }

        public void SynchronizeActiveProject(Solution solution)
        {
            using (TMTrace.LogTransactionTimes("Synchronizing Active Project"))
            {
                // This returns inside the using block, so the timing transaction still closes.
                if (solution == null)
                {
                    return;
                }
                Project activeProject = solution.GetActiveProject();
                var synchronizer = new DTEProjectSynchronizer(activeProject, projectSynchronizerFactory);
                synchronizer.Synchronize();
            }
        }
    }
}
