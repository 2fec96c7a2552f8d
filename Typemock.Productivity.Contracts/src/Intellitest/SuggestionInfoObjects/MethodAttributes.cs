/*
 * Keeps test method attribute names in call order: AddAttribute wraps each name in a
 * MethodAttribute, and the explicit enumerators walk that list; names are stored as given, and
 * duplicates are kept.
 */
using System.Collections;
using System.Collections.Generic;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace Typemock.Productivity.Contracts.Intellitest.SuggestionInfoObjects
{
    internal class MethodAttributes : IMethodAttributes, IEnumerable<IMethodAttribute>
    {
        private readonly List<IMethodAttribute> attributeNames;

        public MethodAttributes()
        {
            attributeNames = new List<IMethodAttribute>();
        }

        public void AddAttribute(string attributeName)
        {
            attributeNames.Add(new MethodAttribute(attributeName));
        }

        IEnumerator<IMethodAttribute> IEnumerable<IMethodAttribute>.GetEnumerator()
        {
            return attributeNames.GetEnumerator();
        }

        /// <summary>
        /// Delegates to the generic enumerator, so both forms walk the same list.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<IMethodAttribute>) this).GetEnumerator();
        }
    }
}
