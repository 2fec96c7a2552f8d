/*
 * Adapts a SharpDevelop DOM parameter to the IParameter interface, exposing only its type as built
 * by TypeFactory.CreateType.
 */
using System;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers {
	public class Parameter : Interfaces.CodeDom.IParameter {
		public IExtendedType Type {
			get;
			private set;
		}

		public Parameter(ICSharpCode.SharpDevelop.Dom.IParameter parameter) {
			Type = TypeFactory.CreateType(parameter);
		}
	}
}
