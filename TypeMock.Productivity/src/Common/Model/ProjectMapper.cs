/*
 * Maps each project, keyed by its UniqueName, to one ProjectSynchronizer, and disposes every
 * stored synchronizer when the mapper itself is disposed.
 */
using System;
using System.Collections.Generic;
using TypeMock.Productivity.Common.Synchronization;
using EnvDTE;
using TypeMock.Productivity.Common.Interfaces;

namespace TypeMock.Productivity.Common.Model
{
  public class ProjectMapper :IProjectInfoMapper, IDisposable
  {
    readonly IDictionary<string, ProjectSynchronizer> projectSynchronizerMap = new Dictionary<string, ProjectSynchronizer>();

    public void Add(Project project, ProjectSynchronizer synchronizer)
    {
      bool projectExistsInMap = projectSynchronizerMap.ContainsKey(project.UniqueName);
      // A second synchronizer for an already mapped project is ignored: the first one stays
      // mapped, and the ignored one is not disposed here.
      if (projectExistsInMap)
      {
        return;
      }
      projectSynchronizerMap.Add(project.UniqueName, synchronizer);
    }

    public ProjectSynchronizer this[Project project]
    {
      // Throws KeyNotFoundException for a project that was never added; call Contains first to
      // avoid it.
      get { return projectSynchronizerMap[project.UniqueName]; }
    }

    public bool Contains(Project project)
    {
      return projectSynchronizerMap.ContainsKey(project.UniqueName);
    }

    public void Dispose()
    {
      foreach (ProjectSynchronizer sync in projectSynchronizerMap.Values)
      {
        sync.Dispose();
      }
    }
  }
}
