using System;
using System.Collections.Generic;
using ICSharpCode.SharpDevelop.Dom;

namespace TypeMock.Productivity.Common.Synchronization
{
    /// <summary>
    /// The latest compilation unit of each code file of a project, by file path.
    /// </summary>
    public class CompilationUnitMap
    {
        private readonly Dictionary<string, ICompilationUnit> compilationUnits
            = new Dictionary<string, ICompilationUnit>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Null for a file that was not parsed yet.
        /// </summary>
        public ICompilationUnit GetCompilationUnitForFile(string path)
        {
            lock (compilationUnits)
            {
                ICompilationUnit compilationUnit;
                compilationUnits.TryGetValue(path, out compilationUnit);
                return compilationUnit;
            }
        }

        public void Update(string path, ICompilationUnit compilationUnit)
        {
            lock (compilationUnits)
            {
                compilationUnits[path] = compilationUnit;
            }
        }
    }
}
