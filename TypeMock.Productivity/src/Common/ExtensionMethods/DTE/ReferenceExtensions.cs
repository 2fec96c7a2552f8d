/*
 * Treats a Visual Studio project reference as valid only when its name is non-empty.
 */
using VSLangProj;

namespace TypeMock.Productivity.Common.ExtensionMethods.DTE {
	public static class ReferenceExtensions {
		public static bool IsValid(this Reference reference) {
			return !string.IsNullOrEmpty(reference.Name);
		}
	}
}
