/*
 * Extension methods that query Visual Studio projects: they flatten a project's code files, tell
 * test projects apart from others, and check which project holds the active document. A project
 * counts as a test project when it is a .NET project and one of its references has an assembly
 * file name that appears in the supported test framework list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using TypeMock.Productivity.Common.Model;
using VSLangProj80;

namespace TypeMock.Productivity.Common.ExtensionMethods.DTE
{
    public static class ProjectExtensions
    {
        public static IEnumerable<CodeFile> GetCodeFiles(this Project project)
        {
            // Lazy: the code files of each project item are yielded in turn as the caller
            // enumerates.
            foreach (ProjectItem projectItem in project.ProjectItems)
            {
                foreach (CodeFile codeFile in projectItem.GetCodeFiles())
                {
                    yield return codeFile;
                }
            }
        }

        public static bool IsTestProject(this Project project)
        {
            // This check comes first because the cast below to VSProject2 would throw for other
            // kinds of project.
            if (!project.IsDotNetProject())
            {
                return false;
            }

            var vsProject = (VSProject2)project.Object;
            foreach (VSLangProj.Reference reference in vsProject.References)
            {
                // Only the file name of the reference path is compared, lower-cased on both sides,
                // so differences in case do not matter. The first match returns true.
                string referenceFilename = Path.GetFileName(reference.Path);
                bool isTestFrameworkAssembly = TestFrameworkInformation.SupportedTestFrameworkAssemblyNames.Any(
                    assemblyName => assemblyName.ToLower() == referenceFilename.ToLower());
                if (isTestFrameworkAssembly)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsDotNetProject(this Project project)
        {
            return project.Object is VSProject2;
        }

        public static bool IsActive(this Project project)
        {
            // Compares by UniqueName, not by object identity, because separate COM wrappers can
            // stand for the same project.
            // With no active document, or one outside any project, no project is active.
            var activeDocument = project.DTE.ActiveDocument;
            if (activeDocument == null || activeDocument.ProjectItem == null)
                return false;
            var activeProject = activeDocument.ProjectItem.ContainingProject;
            return project.UniqueName == activeProject.UniqueName;
        }
    }
}
