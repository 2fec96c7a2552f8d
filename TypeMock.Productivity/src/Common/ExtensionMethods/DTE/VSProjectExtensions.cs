/*
 * Reports whether a project references an assembly, comparing each reference name case-sensitively
 * with the file name minus folder and extension: bin/Foo.dll matches Foo.
 */
using System.IO;
using VSLangProj80;

namespace TypeMock.Productivity.Common.ExtensionMethods.DTE
{
	public static class VSProjectExtensions
	{
		public static bool ContainsReference(this VSProject2 vsproj, string fileName)
		{
			string assemblyName = Path.GetFileNameWithoutExtension(fileName);
			foreach (VSLangProj.Reference item in vsproj.References)
			{
				if (item.Name == assemblyName)
				{
					return true;
				}
			}
			return false;
		}
	}
}
