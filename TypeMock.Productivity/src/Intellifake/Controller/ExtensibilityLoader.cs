/*
 * Finds suggestion providers through MEF, from parts in this assembly and, when present,
 * assemblies in the Extensions folder under the install directory. Each call builds a new
 * container and recomposes this object, refilling the ImportMany field. A missing folder is only
 * logged, which leaves just the providers from this assembly.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using Typemock.Productivity.Contracts.Intellitest;
using TypeMock.Productivity.Common;
using TypeMock.Productivity.Logging;

namespace TypeMock.Productivity.Intellifake.Controller
{
    public class ExtensibilityLoader
    {
        private const string EXTENSIBILITY_SEARCH_FOLDER = "Extensions";
        /// <summary>
        /// Assigned only by ComposeParts, so it stays null until GetSuggestionProviders runs.
        /// </summary>
        [ImportMany]
        private IEnumerable<ISuggestionProvider> suggestionProviders;

        public IEnumerable<ISuggestionProvider> GetSuggestionProviders()
        {
            var catalog = new AggregateCatalog();
            var asmCat = new AssemblyCatalog(Assembly.GetExecutingAssembly());
            catalog.Catalogs.Add(asmCat);
            var installDir = TypemockRegistryAdapter.GetInstallDir();
            var path = Path.Combine(installDir, EXTENSIBILITY_SEARCH_FOLDER);
            if(Directory.Exists(path))
            {
                TMTrace.WriteLine("Adding DirectoryCatalog from path {0}",path);
                var directoryCatalog = new DirectoryCatalog(path);
                catalog.Catalogs.Add(directoryCatalog);
            }
            else
            {
                TMTrace.WriteLine("Error: Extension directory not found {0}", path);
            }
            var container = new CompositionContainer(catalog);
            container.ComposeParts(this);
            return this.suggestionProviders;
        }
    }
}
