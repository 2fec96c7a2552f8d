/*
 * Lists every method of a resolved method group as an IMethodReference, flattening the nested
 * groups into one sequence.
 */
using System.Collections.Generic;
using ICSharpCode.SharpDevelop.Dom;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.Model
{
    class MethodOverloadsBuilder : IOverloadsBuilder
    {
        private readonly MethodGroupResolveResult methodGroupResolveResult;

        public MethodOverloadsBuilder(MethodGroupResolveResult methodGroupResolveResult)
        {
            this.methodGroupResolveResult = methodGroupResolveResult;
        }

        public IEnumerable<IMethodReference> GetOverloads()
        {
            return GetMethodReferences(methodGroupResolveResult);
        }

        /// <summary>
        /// An iterator, so nothing runs until the sequence is enumerated, and each enumeration
        /// walks the groups again; a null result yields an empty sequence instead of throwing.
        /// </summary>
        private static IEnumerable<IMethodReference> GetMethodReferences(MethodGroupResolveResult methodGroupsResult)
        {
            if (methodGroupsResult != null)
            {
                foreach (var methodGroup in methodGroupsResult.Methods)
                {
                    foreach (var method in methodGroup)
                    {
                        // Each method gets a new MethodReference, so repeated enumeration yields
                        // new wrapper objects.
                        yield return new MethodReference(method);
                    }
                }
            }
        }
    }
}
