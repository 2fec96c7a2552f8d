/*
 * Walks a solution's projects and descends through solution folders, which DTE reports as projects
 * of a special kind. Top-level entries come from Solution.Projects. Projects inside a folder are
 * found through the folder's items, whose Object is the nested Project, and recursion handles
 * folders within folders.
 */
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;

namespace TypeMock.Productivity.Common.ExtensionMethods.DTE
{
    public static class SolutionExtensions
    {
        public static Project GetActiveProject(this Solution solution)
        {
            // Follows the active document to its project, so it needs an open document that
            // belongs to a project.
            return solution.DTE.ActiveDocument.ProjectItem.ContainingProject;
        }

        public static IEnumerable<Project> GetAllProjects(this Solution solution)
        {
            foreach (Project project in solution.Projects)
            {
                if (project.Kind == ProjectKinds.vsProjectKindSolutionFolder)
                {
                    foreach (Project internalProject in GetAllProjectsFromFolder(project))
                    {
                        yield return internalProject;
                    }
                }
                else
                {
                    yield return project;
                }
            }
        }

        private static IEnumerable<Project> GetAllProjectsFromFolder(Project folder)
        {
            foreach (ProjectItem projectItem in folder.ProjectItems)
            {
                // Folder items whose Object is not a Project are skipped.
                if (projectItem.Object is Project)
                {
                    var project = projectItem.Object as Project;
                    if (project.Kind == ProjectKinds.vsProjectKindSolutionFolder)
                    {
                        foreach (Project internalProject in GetAllProjectsFromFolder(project))
                        {
                            yield return internalProject;
                        }
                    }
                    else
                    {
                        yield return project;
                    }
                }
            }
        }
    }
}
