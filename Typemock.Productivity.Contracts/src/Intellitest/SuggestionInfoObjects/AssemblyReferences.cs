/*
 * Keeps assembly references in call order: AddReference builds an AssemblyReference from its two
 * arguments, and the explicit enumerators walk that list as IAssemblyReference items.
 */
using System.Collections;
using System.Collections.Generic;
using Typemock.Productivity.Contracts.Common;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace Typemock.Productivity.Contracts.Intellitest.SuggestionInfoObjects
{
    internal class AssemblyReferences : IAssemblyReferences, IEnumerable<IAssemblyReference>
    {
        private readonly List<IAssemblyReference> assemblyReferences;

        public AssemblyReferences()
        {
            assemblyReferences = new List<IAssemblyReference>();
        }

        /// <summary>
        /// Appends without comparing, so a reference equal to one already held, by
        /// AssemblyReference equality, is stored twice.
        /// </summary>
        public void AddReference(string assemblyPath, bool copyLocal)
        {
            assemblyReferences.Add(new AssemblyReference(assemblyPath, copyLocal));
        }

        IEnumerator<IAssemblyReference> IEnumerable<IAssemblyReference>.GetEnumerator()
        {
            return assemblyReferences.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<IAssemblyReference>)this).GetEnumerator();
        }
    }
}
