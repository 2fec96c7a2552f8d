/*
 * Keeps arrange code lines in call order: AddCodeLine wraps each string in an ArrangeStatement,
 * and the explicit enumerators walk that list, so lines can be read only through a cast or through
 * ISuggestionInfo.
 */
using System.Collections;
using System.Collections.Generic;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace Typemock.Productivity.Contracts.Intellitest.SuggestionInfoObjects
{
    internal class ArrangeStatements : IArrangeStatements, IEnumerable<IArrangeStatement>
    {
        private readonly List<IArrangeStatement> arrangeStatements;

        public ArrangeStatements()
        {
            arrangeStatements = new List<IArrangeStatement>();
        }

        public void AddCodeLine(string statement)
        {
            arrangeStatements.Add(new ArrangeStatement(statement));
        }

        IEnumerator<IArrangeStatement> IEnumerable<IArrangeStatement>.GetEnumerator()
        {
            return arrangeStatements.GetEnumerator();
        }

        /// <summary>
        /// Delegates to the generic enumerator, so both forms walk the same list.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<IArrangeStatement>) this).GetEnumerator();
        }
    }
}
