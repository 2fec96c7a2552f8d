/*
 * Lists the constructors that can be offered for a resolved type, as seen from the calling class.
 */
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpDevelop.Dom;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.Model
{
    public class ConstructorOverloadsBuilder : IOverloadsBuilder
    {
        private readonly TypeResolveResult typeResolveResult;

        public ConstructorOverloadsBuilder(TypeResolveResult typeResolveResult)
        {
            this.typeResolveResult = typeResolveResult;
        }

        public IEnumerable<IMethodReference> GetOverloads()
        {
            IEnumerable<IMethodReference> results;

            var constructors = typeResolveResult.ResolvedType.GetMethods().Where(method => method.IsConstructor);

            // A type with no constructors at all gets a single default-constructor entry. A type
            // whose constructors are all inaccessible gets an empty result instead.
            if (constructors.Any())
            {
                // Deferred query: the filtering and wrapping run only when the caller enumerates
                // the result.
                results = constructors.Where(method => method.IsAccessible(typeResolveResult.CallingClass, false)).Select(method => new MethodReference(method));
            }
            else
            {
                results = new List<IMethodReference> { new DefaultConstructorReference() };
            }
            return results;
        }
    }
}
