/*
 * Chooses an overloads builder from a SharpDevelop resolve result. A method group gives method
 * overloads and a resolved type gives constructor overloads; anything else, including null, throws
 * ArgumentException.
 */
using System;
using ICSharpCode.SharpDevelop.Dom;

namespace TypeMock.Productivity.Common.Model {
	public static class OverloadsBuildersFactory {
		public static IOverloadsBuilder Create(ResolveResult resolveResult) {
			if (resolveResult is MethodGroupResolveResult)
				return new MethodOverloadsBuilder((MethodGroupResolveResult)resolveResult);
			if (resolveResult is TypeResolveResult)
				return new ConstructorOverloadsBuilder((TypeResolveResult)resolveResult);
			throw new ArgumentException("ResolveResult has no builder");
		}
	}
}
