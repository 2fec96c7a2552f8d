/*
 * Walks a Visual Studio project item tree and collects a CodeFile for each C# file it finds. The
 * text is taken from the open editor buffer when the document is open, and otherwise from disk.
 * GetCodeFiles recurses through child items, skips the Properties item and logs load timing per
 * item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using TypeMock.Productivity.Common.Model;
using TypeMock.Productivity.Logging;
using CodeFile = TypeMock.Productivity.Common.Model.CodeFile;

namespace TypeMock.Productivity.Common.ExtensionMethods.DTE {
	public static class ProjectItemExtensions {
		private const string CSHARP_CODE_FILE_EXTENSION = ".cs";
		private const string CLASSNAME_TEXTDOCUMENT = "TextDocument";
		private const string PROJECT_PROPERTIES_ITEM = "Properties";

		public static IEnumerable<CodeFile> GetCodeFiles(this ProjectItem projectItem) {
			if (projectItem.Name == PROJECT_PROPERTIES_ITEM)
				return new CodeFile[] { };

			using (TMTrace.LogTransactionTimes("Loading code file {0}", projectItem.Name)) {
				var subItemCode = projectItem.ProjectItems.OfType<ProjectItem>()
									.SelectMany(subItem => subItem.GetCodeFiles());

				// A non-.cs item still contributes its children. Items whose containing project
				// file is not on disk also return only their children.
				if (!projectItem.Name.EndsWith(CSHARP_CODE_FILE_EXTENSION, StringComparison.InvariantCultureIgnoreCase)
					|| !File.Exists(projectItem.ContainingProject.FullName))
					return subItemCode;
				
				string filePath = null;
				string fileContent = null;
				try {
					filePath = GetFilePath(projectItem);
					fileContent = GetFileContent(projectItem, filePath);
				} catch (Exception e) {
					TMTrace.WriteLine("File load error for {0}: {1}", projectItem.Name, e);
				}
				CodeFile codeFile = new CodeFile(filePath, fileContent);

				// Union compares CodeFile objects by reference, because CodeFile does not override
				// Equals. The child query is lazy, so children are loaded when the result is
				// enumerated, after the timing scope has closed.
				return new[] { codeFile }.Union(subItemCode);
			}

		}

		private static string GetFilePath(ProjectItem projectItem) {
			// DTE's FileNames is 1-based, so index 1 is the item's first file.
			return projectItem.get_FileNames(1);
		}

		private static string GetFileContent(ProjectItem projectItem, string filePath) {
			var documentIsNotOpenedInIDE = projectItem.Document == null;
			if (documentIsNotOpenedInIDE)
				return File.ReadAllText(filePath);

			// An open document is read through its TextDocument from start point to end point,
			// which picks up unsaved editor text.
			var document = (TextDocument)projectItem.Document.Object(CLASSNAME_TEXTDOCUMENT);
			var beginningOfFile = document.CreateEditPoint(document.StartPoint);
			return beginningOfFile.GetText(document.EndPoint);
		}

	}
}
