// Stands in for SharpDevelop's Dom (ICSharpCode.SharpDevelop.Dom): project contents, compilation units,
// ParseInformation and the registry of referenced assemblies, kept as one Roslyn compilation per project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class LanguageProperties
    {
        public static readonly LanguageProperties CSharp = new LanguageProperties();
    }

    public interface IProjectContent
    {
        LanguageProperties Language { get; }
        string AssemblyName { get; }
    }

    public interface ICompilationUnit
    {
        string FileName { get; set; }
        IProjectContent ProjectContent { get; }
    }

    /// <summary>
    /// One parsed file: its Roslyn tree and the project content it belongs to.
    /// </summary>
    public class DefaultCompilationUnit : ICompilationUnit
    {
        public DefaultCompilationUnit(IProjectContent projectContent, SyntaxTree syntaxTree)
        {
            ProjectContent = projectContent;
            SyntaxTree = syntaxTree;
        }

        public string FileName { get; set; }
        public IProjectContent ProjectContent { get; private set; }
        internal SyntaxTree SyntaxTree { get; private set; }
    }

    public class ParseInformation
    {
        public ParseInformation(ICompilationUnit unit)
        {
            MostRecentCompilationUnit = unit;
        }

        public ICompilationUnit MostRecentCompilationUnit { get; private set; }
    }

    /// <summary>
    /// A project's parsed files and referenced contents; seen by the resolver as one Roslyn compilation.
    /// </summary>
    public class DefaultProjectContent : IProjectContent
    {
        private readonly Dictionary<string, DefaultCompilationUnit> units = new Dictionary<string, DefaultCompilationUnit>(StringComparer.OrdinalIgnoreCase);
        private readonly List<IProjectContent> referencedContents = new List<IProjectContent>();
        private CSharpCompilation compilation;

        /// <summary>
        /// Every project content here reports C# and the fixed name "Project", so GetContentOf
        /// takes any assembly of that name for this one, whereas SharpDevelop's project contents
        /// carry the project's own language and assembly name.
        /// </summary>
        public LanguageProperties Language { get { return LanguageProperties.CSharp; } }
        public string AssemblyName { get { return "Project"; } }

        public IList<IProjectContent> ReferencedContents
        {
            get { lock (units) return referencedContents.ToArray(); }
        }

        public void AddReferencedContent(IProjectContent pc)
        {
            lock (units)
            {
                referencedContents.Add(pc);
                compilation = null;
            }
        }

        public void RemoveReferencedContent(IProjectContent pc)
        {
            lock (units)
            {
                referencedContents.Remove(pc);
                compilation = null;
            }
        }

        public void UpdateCompilationUnit(ICompilationUnit oldUnit, ICompilationUnit parserOutput, string fileName)
        {
            lock (units)
            {
                DefaultCompilationUnit old;
                var unit = (DefaultCompilationUnit)parserOutput;
                units.TryGetValue(fileName, out old);
                units[fileName] = unit;
                // The compilation keeps its loaded references; only the file's tree changes.
                if (compilation != null)
                    compilation = old != null ? compilation.ReplaceSyntaxTree(old.SyntaxTree, unit.SyntaxTree) : compilation.AddSyntaxTrees(unit.SyntaxTree);
            }
        }

        internal CSharpCompilation GetCompilation()
        {
            lock (units)
            {
                if (compilation == null)
                {
                    // Only referenced assemblies join the compilation; a referenced project's own
                    // content adds nothing, so its types do not resolve here, unlike SharpDevelop,
                    // whose resolver searches every referenced content.
                    var references = referencedContents.OfType<ReflectionProjectContent>().Select(pc => pc.Reference);
                    compilation = CSharpCompilation.Create(AssemblyName, units.Values.Select(u => u.SyntaxTree), references,
                        new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
                }
                return compilation;
            }
        }

        /// <summary>
        /// The compilation that holds the unit's tree, in place of the project's copy of the same file.
        /// </summary>
        internal CSharpCompilation GetCompilation(DefaultCompilationUnit unit)
        {
            CSharpCompilation result = GetCompilation();
            if (result.ContainsSyntaxTree(unit.SyntaxTree))
                return result;
            DefaultCompilationUnit old;
            lock (units)
                units.TryGetValue(unit.FileName ?? "", out old);
            return old != null && result.ContainsSyntaxTree(old.SyntaxTree)
                ? result.ReplaceSyntaxTree(old.SyntaxTree, unit.SyntaxTree)
                : result.AddSyntaxTrees(unit.SyntaxTree);
        }

        internal IProjectContent GetContentOf(IAssemblySymbol assembly)
        {
            if (assembly == null)
                return null;
            if (assembly.Name == AssemblyName)
                return this;
            return ReferencedContents.FirstOrDefault(pc => pc.AssemblyName == assembly.Name);
        }
    }

    /// <summary>
    /// A referenced assembly, read as Roslyn metadata.
    /// </summary>
    public class ReflectionProjectContent : IProjectContent
    {
        internal ReflectionProjectContent(string fileName, string loadedFrom)
        {
            FileName = fileName;
            AssemblyName = System.Reflection.AssemblyName.GetAssemblyName(loadedFrom).Name;
            Reference = MetadataReference.CreateFromFile(loadedFrom);
        }

        public string FileName { get; private set; }
        public LanguageProperties Language { get { return LanguageProperties.CSharp; } }
        public string AssemblyName { get; private set; }
        internal MetadataReference Reference { get; private set; }
    }

    /// <summary>
    /// Loads referenced assemblies once per file; with persistence on, each is read from a copy it keeps
    /// in the cache folder.
    /// </summary>
    public class ProjectContentRegistry
    {
        private readonly Dictionary<string, IProjectContent> contents = new Dictionary<string, IProjectContent>(StringComparer.OrdinalIgnoreCase);
        private string cacheDirectory;
        private IProjectContent mscorlib;

        public void ActivatePersistence(string cacheDirectory)
        {
            this.cacheDirectory = cacheDirectory;
        }

        public IProjectContent Mscorlib
        {
            get
            {
                string fileName = typeof(object).Assembly.Location;
                return mscorlib ?? (mscorlib = new ReflectionProjectContent(fileName, fileName));
            }
        }

        public IProjectContent GetProjectContentForReference(string itemInclude, string itemFileName)
        {
            if (string.Equals(itemInclude, "mscorlib", StringComparison.OrdinalIgnoreCase))
                return Mscorlib;
            lock (contents)
            {
                IProjectContent pc;
                if (!contents.TryGetValue(itemFileName, out pc))
                    contents.Add(itemFileName, pc = new ReflectionProjectContent(itemFileName, GetCachedCopy(itemFileName)));
                return pc;
            }
        }

        public void UnloadProjectContent(IProjectContent pc)
        {
            lock (contents)
                contents.Remove(((ReflectionProjectContent)pc).FileName);
        }

        /// <summary>
        /// With persistence on, each referenced file is copied into the folder, overwriting any
        /// earlier copy, under its name plus a hash of its lowercased path, and the copy is what
        /// gets loaded; SharpDevelop's registry instead keeps serialized type information in that
        /// folder.
        /// </summary>
        private string GetCachedCopy(string fileName)
        {
            if (cacheDirectory == null)
                return fileName;
            string copy = Path.Combine(cacheDirectory, string.Format("{0}.{1:x8}{2}", Path.GetFileNameWithoutExtension(fileName),
                fileName.ToLowerInvariant().GetHashCode(), Path.GetExtension(fileName)));
            File.Copy(fileName, copy, true);
            return copy;
        }
    }
}
