/*
 * Converts between NRefactory's Location and the model's CodeLocation. CodeLocation takes line
 * first and Location takes column first, so the arguments swap.
 */
using ICSharpCode.NRefactory;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.ExtensionMethods.SharpDevelop {
	public static class LocationExtensions {
		public static CodeLocation ToCodeLocation(this Location location) {
			return new CodeLocation(location.Line, location.Column);
		}

		public static Location ToSharpDevelopLocation(this CodeLocation location) {
			return new Location(location.Column, location.Line);
		}
	}
}
