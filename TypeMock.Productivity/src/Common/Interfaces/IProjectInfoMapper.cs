/*
 * Indexer mapping an EnvDTE project to the ProjectSynchronizer kept for it.
 */
using ICSharpCode.SharpDevelop.Dom;

namespace TypeMock.Productivity.Common.Interfaces
{
    public interface IProjectInfoMapper
    {
        Synchronization.ProjectSynchronizer this[EnvDTE.Project project] { get; }
    }
}
