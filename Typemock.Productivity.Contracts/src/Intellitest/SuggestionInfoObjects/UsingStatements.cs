/*
 * Keeps namespace names in call order: AddNamespace wraps each in a UsingStatement, and the
 * explicit enumerators walk that list. Nothing is deduplicated, so a suggestion built for
 * List<List<int>> already holds System.Collections.Generic twice before providers add more.
 */
using System.Collections;
using System.Collections.Generic;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace Typemock.Productivity.Contracts.Intellitest.SuggestionInfoObjects
{
    internal class UsingStatements : IUsingStatements, IEnumerable<IUsingStatement>
    {
        private readonly List<IUsingStatement> usingStatements;

        public UsingStatements()
        {
            usingStatements = new List<IUsingStatement>();
        }

        public void AddNamespace(string namespaceName)
        {
            usingStatements.Add(new UsingStatement(namespaceName));
        }

        IEnumerator<IUsingStatement> IEnumerable<IUsingStatement>.GetEnumerator()
        {
            return usingStatements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<IUsingStatement>) this).GetEnumerator();
        }
    }
}
