// A stand-in for Visual Studio's IDE (devenv.exe), not Visual Studio: the solution, its C# projects (read from
// the .sln and each .csproj as plain MSBuild XML), their items and references.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using EnvDTE;
using VSLangProj;
using VSLangProj80;

namespace VisualStudioStandIn
{
    class Sln : Stand
    {
        readonly Host host;
        public readonly List<Proj> All = new List<Proj>();
        public string FullName { get; private set; } = "";

        public Sln(Host host) : base(typeof(Solution), typeof(_Solution)) { this.host = host; }

        public string FileName => FullName;
        public bool IsOpen => FullName != "";
        public int Count => All.Count;
        public Dte DTE => host.Dte;
        public Items<Proj> Projects => new Items<Proj>(typeof(Projects), () => All, p => p.UniqueName);
        public Proj Item(object index) => Projects.Item(index);
        public System.Collections.IEnumerator GetEnumerator() => Projects.GetEnumerator();

        public ProjItem FindProjectItem(string fileName) =>
            All.SelectMany(p => p.Items).FirstOrDefault(i => string.Equals(i.Path, Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase));

        /// <summary>Reads the C# projects named by the .sln.</summary>
        public void Open(string fileName)
        {
            FullName = Path.GetFullPath(fileName);
            string folder = Path.GetDirectoryName(FullName);
            // Only entries whose path ends in .csproj become projects; solution folders and
            // projects of other kinds, which Visual Studio would also list, are skipped.
            foreach (Match m in Regex.Matches(File.ReadAllText(FullName), "^Project\\(\"[^\"]*\"\\)\\s*=\\s*\"([^\"]*)\",\\s*\"([^\"]*\\.csproj)\"", RegexOptions.Multiline))
                All.Add(new Proj(host, m.Groups[1].Value, Path.GetFullPath(Path.Combine(folder, m.Groups[2].Value.Replace('\\', '/'))), m.Groups[2].Value));
        }

        public void Close()
        {
            All.Clear();
            FullName = "";
        }
    }

    class Proj : Stand
    {
        readonly Host host;
        public readonly List<ProjItem> Items = new List<ProjItem>();
        public readonly List<Ref> References = new List<Ref>();
        public string Name { get; }
        public string FullName { get; }
        public string UniqueName { get; }
        public string AssemblyName;
        readonly VsProj vsProject;

        public Proj(Host host, string name, string fullName, string uniqueName) : base(typeof(Project))
        {
            this.host = host;
            Name = name;
            FullName = fullName;
            UniqueName = uniqueName;
            vsProject = new VsProj(this);
            string folder = Path.GetDirectoryName(fullName);
            var xml = XDocument.Load(fullName);
            var all = xml.Descendants().ToList();
            AssemblyName = all.FirstOrDefault(e => e.Name.LocalName == "AssemblyName")?.Value ?? Path.GetFileNameWithoutExtension(fullName);
            var compiled = all.Where(e => e.Name.LocalName == "Compile" && e.Attribute("Include") != null)
                .Select(e => Path.GetFullPath(Path.Combine(folder, e.Attribute("Include").Value.Replace('\\', '/')))).ToList();
            if (compiled.Count == 0 && xml.Root.Attribute("Sdk") != null)
                compiled = Directory.GetFiles(folder, "*.cs", SearchOption.AllDirectories)
                    .Where(f => !Regex.IsMatch(f.Substring(folder.Length), "^/(bin|obj)/")).ToList();
            Items.AddRange(compiled.Select(f => new ProjItem(host, this, f)));
            foreach (var e in all.Where(e => e.Name.LocalName == "Reference" && e.Attribute("Include") != null))
            {
                string refName = e.Attribute("Include").Value.Split(',')[0].Trim();
                string hint = e.Elements().FirstOrDefault(h => h.Name.LocalName == "HintPath")?.Value;
                // A reference with no HintPath is placed in one fixed Mono folder, not resolved
                // through the target framework's reference assemblies as a Visual Studio build
                // would.
                References.Add(new Ref(this, refName, hint != null ? Path.GetFullPath(Path.Combine(folder, hint.Replace('\\', '/')))
                                                                : Path.Combine("/usr/lib/mono/4.5", refName + ".dll")));
            }
            foreach (var e in all.Where(e => e.Name.LocalName == "ProjectReference" && e.Attribute("Include") != null))
            {
                string other = Path.GetFullPath(Path.Combine(folder, e.Attribute("Include").Value.Replace('\\', '/')));
                string refName = XDocument.Load(other).Descendants().FirstOrDefault(x => x.Name.LocalName == "AssemblyName")?.Value ?? Path.GetFileNameWithoutExtension(other);
                string output = Path.Combine(Path.GetDirectoryName(other), "bin", "Debug");
                string path = Directory.Exists(output) ? Directory.GetFiles(output, refName + ".dll", SearchOption.AllDirectories).FirstOrDefault() : null;
                References.Add(new Ref(this, refName, path ?? Path.Combine(output, refName + ".dll")));
            }
        }

        public string FileName => FullName;
        public string Kind => "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        public VsProj Object => vsProject;
        public Dte DTE => host.Dte;
        public Items<ProjItem> ProjectItems => new Items<ProjItem>(typeof(ProjectItems), () => Items, i => i.Name) { Parent = this };
    }

    class ProjItem : Stand
    {
        readonly Host host;
        public readonly Proj Project;
        public readonly string Path;

        public ProjItem(Host host, Proj project, string path) : base(typeof(ProjectItem))
        {
            this.host = host;
            Project = project;
            Path = path;
        }

        public string Name => System.IO.Path.GetFileName(Path);
        public Proj ContainingProject => Project;
        public string get_FileNames(short index) => Path;
        public short FileCount => 1;
        public Doc Document => host.DocumentOf(Path)?.Doc;
        /// <summary>
        /// An item never has child items here, while in Visual Studio dependent files, such as a
        /// form's designer file, sit under their item.
        /// </summary>
        public Items<ProjItem> ProjectItems => new Items<ProjItem>(typeof(ProjectItems), () => new ProjItem[0], i => i.Name) { Parent = this };
        public Dte DTE => host.Dte;
        public Win Open(string viewKind) => host.OpenDocument(this).Win;
    }

    /// <summary>The project as VSProject2: its references.</summary>
    class VsProj : Stand
    {
        public readonly Proj Project;
        public VsProj(Proj project) : base(typeof(VSProject2), typeof(VSProject)) { Project = project; }

        public Refs References => new Refs(Project);
    }

    class Refs : Stand
    {
        readonly Proj project;
        public Refs(Proj project) : base(typeof(References)) { this.project = project; }

        public int Count => project.References.Count;
        public System.Collections.IEnumerator GetEnumerator() => project.References.Select(Out).ToList().GetEnumerator();
        public Ref Item(object index) => index is int i ? project.References[i - 1] : project.References.First(r => r.Name == (string)index);
        public Ref Find(string identity) => project.References.FirstOrDefault(r => r.Name == identity);

        /// <summary>Adds an assembly by its path to the project's references.</summary>
        public Ref Add(string path)
        {
            // The reference is kept only in memory: unlike Visual Studio, the .csproj is not
            // changed and the project is not marked modified, and Ref.Remove likewise leaves the
            // file alone.
            var reference = new Ref(project, System.IO.Path.GetFileNameWithoutExtension(path), System.IO.Path.GetFullPath(path));
            project.References.Add(reference);
            return reference;
        }
    }

    class Ref : Stand
    {
        readonly Proj project;
        public Ref(Proj project, string name, string path) : base(typeof(Reference))
        {
            this.project = project;
            Name = name;
            Path = path;
        }

        public string Name { get; }
        public string Identity => Name;
        public string Path { get; }
        public bool CopyLocal { get; set; }
        public Proj ContainingProject => project;
        public void Remove() => project.References.Remove(this);
    }
}
