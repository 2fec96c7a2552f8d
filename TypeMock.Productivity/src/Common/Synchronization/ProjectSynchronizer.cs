using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpDevelop.Dom;
using TypeMock.Productivity.Common.Model;
using TypeMock.Productivity.Logging;

namespace TypeMock.Productivity.Common.Synchronization
{
    /// <summary>
    /// Keeps the code model of one project: its parsed code files and its referenced assemblies,
    /// each reference reloaded when its file changes on disk.
    /// </summary>
    public class ProjectSynchronizer : IAssemblyListener, IDisposable
    {
        private readonly SharpDevelopParserWrapper parser = new SharpDevelopParserWrapper();
        private readonly ProjectContentRegistry registry = new ProjectContentRegistry();
        private readonly FilesWatcherManager filesWatcherManager = new FilesWatcherManager();
        private readonly Dictionary<string, IProjectContent> referencedContents = new Dictionary<string, IProjectContent>();

        public ProjectSynchronizer(CompilationUnitMap compilationUnitMap, DefaultProjectContent projectContent, string cacheFolder)
        {
            CompilationUnitMap = compilationUnitMap;
            ProjectContent = projectContent;
            // What is loaded from referenced assemblies is kept in the cache folder.
            registry.ActivatePersistence(cacheFolder);
            ProjectContent.AddReferencedContent(registry.Mscorlib);
        }

        public CompilationUnitMap CompilationUnitMap { get; private set; }

        public DefaultProjectContent ProjectContent { get; private set; }

        /// <summary>
        /// Parses the file and puts its compilation unit in place of the file's previous one.
        /// </summary>
        public void UpdateCodeFile(CodeFile codeFile)
        {
            ICompilationUnit compilationUnit = parser.GetNewCompilationUnit(codeFile.Code, ProjectContent);
            compilationUnit.FileName = codeFile.Path;
            ICompilationUnit oldUnit = CompilationUnitMap.GetCompilationUnitForFile(codeFile.Path);
            ProjectContent.UpdateCompilationUnit(oldUnit, compilationUnit, codeFile.Path);
            CompilationUnitMap.Update(codeFile.Path, compilationUnit);
        }

        /// <summary>
        /// Loads a referenced assembly once and watches its file; a missing file is skipped.
        /// </summary>
        public void UpdateReference(string name, string path)
        {
            lock (referencedContents)
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    return;
                }
                path = Path.GetFullPath(path);
                if (referencedContents.ContainsKey(path))
                {
                    return;
                }
                IProjectContent content = registry.GetProjectContentForReference(name, path);
                referencedContents.Add(path, content);
                if (content != registry.Mscorlib)
                {
                    ProjectContent.AddReferencedContent(content);
                    filesWatcherManager.Register(path, this);
                }
            }
        }

        /// <summary>
        /// Reloads a referenced assembly that was rebuilt.
        /// </summary>
        public void OnChange(string fullPath)
        {
            lock (referencedContents)
            {
                TMTrace.WriteLine("Reloading reference {0}", fullPath);
                IProjectContent oldContent = referencedContents[fullPath];
                registry.UnloadProjectContent(oldContent);
                IProjectContent content = registry.GetProjectContentForReference(null, fullPath);
                referencedContents[fullPath] = content;
                ProjectContent.RemoveReferencedContent(oldContent);
                ProjectContent.AddReferencedContent(content);
            }
        }

        public void Dispose()
        {
            lock (referencedContents)
            {
                foreach (string path in referencedContents.Keys)
                {
                    filesWatcherManager.Unregister(path, this);
                }
            }
        }
    }
}
