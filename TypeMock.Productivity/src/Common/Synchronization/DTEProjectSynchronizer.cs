/*
 * Pushes one DTE project's state into the ProjectSynchronizer that the factory gives for it: first
 * each valid reference by name and path, then each code file whose text could be read. Synchronize
 * is the only entry, and the whole pass is timed as one log transaction under the project's name.
 */
using EnvDTE;
using TypeMock.Productivity.Common.ExtensionMethods.DTE;
using TypeMock.Productivity.Common.Model;
using TypeMock.Productivity.Logging;
using VSLangProj80;

namespace TypeMock.Productivity.Common.Synchronization
{
    /// <summary>
    /// Feeds one Visual Studio project's valid references and code files to its synchronizer.
    /// </summary>
    public class DTEProjectSynchronizer
    {
        private readonly Project project;
        private readonly ProjectSynchronizerFactory projectSynchronizerFactory;

        public DTEProjectSynchronizer(Project project, ProjectSynchronizerFactory projectSynchronizerFactory)
        {
            this.project = project;
            this.projectSynchronizerFactory = projectSynchronizerFactory;
        }

        public void Synchronize()
        {
            using (TMTrace.LogTransactionTimes("Synchronizing project {0}", project.Name))
            {
                // The same project gets the same synchronizer on later calls. A reference path
                // already loaded is then skipped, and each code file's new compilation unit
                // replaces its previous one.
                ProjectSynchronizer synchronizer = projectSynchronizerFactory.GetOrCreateSynchronizer(project);

                // The project's Object must be a VSProject2 for its References to be read.
                var vsProject = (VSProject2)project.Object;
                foreach (VSLangProj.Reference reference in vsProject.References)
                {
                    if (reference.IsValid())
                    {
                        // UpdateReference also skips an empty path or one whose file does not
                        // exist.
                        synchronizer.UpdateReference(reference.Name, reference.Path);
                    }
                }

                // A file that could not be read has no code and is left out.
                foreach (CodeFile codeFile in project.GetCodeFiles())
                {
                    if (codeFile.Code != null)
                    {
                        synchronizer.UpdateCodeFile(codeFile);
                    }
                }
            }
        }
    }
}
