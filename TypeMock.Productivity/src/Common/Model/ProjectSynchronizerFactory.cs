/*
 * Returns the ProjectSynchronizer registered for an EnvDTE project in the ProjectMapper passed in,
 * creating one on the first request. A new synchronizer starts with an empty
 * DefaultProjectContent, a fresh CompilationUnitMap and the cache folder given to the constructor.
 */
using ICSharpCode.SharpDevelop.Dom;
using TypeMock.Productivity.Common.Synchronization;

namespace TypeMock.Productivity.Common.Model
{
    public class ProjectSynchronizerFactory
    {
        private readonly ProjectMapper projectMapper;
        private readonly string cacheFolder;

        public ProjectSynchronizerFactory(ProjectMapper projectMapper, string cacheFolder)
        {
            this.projectMapper = projectMapper;
            this.cacheFolder = cacheFolder;
        }

        public ProjectSynchronizer GetOrCreateSynchronizer(EnvDTE.Project project)
        {
            if (projectMapper.Contains(project))
            {
                return projectMapper[project];
            }

            var projectContent = new DefaultProjectContent();
            var map = new CompilationUnitMap();
            var synchronizer = new ProjectSynchronizer(map, projectContent, cacheFolder);
            // Registering it before returning lets the Contains check above return this same
            // instance on later calls for the project.
            projectMapper.Add(project, synchronizer);
            return synchronizer;
        }
    }
}
