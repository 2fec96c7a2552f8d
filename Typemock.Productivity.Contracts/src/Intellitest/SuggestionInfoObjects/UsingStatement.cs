/*
 * Wraps one namespace name, which is stored as given and returned unchanged by ToString, the only
 * member that exposes it.
 */
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace Typemock.Productivity.Contracts.Intellitest.SuggestionInfoObjects
{
    internal class UsingStatement : IUsingStatement
    {
        private readonly string namespaceName;

        public UsingStatement(string namespaceName)
        {
            this.namespaceName = namespaceName;
        }

        public override string ToString()
        {
            return namespaceName;
        }
    }
}
