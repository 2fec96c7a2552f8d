/*
 * Wraps one attribute name, which is stored as given and returned unchanged by ToString, the only
 * member that exposes it.
 */
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace Typemock.Productivity.Contracts.Intellitest.SuggestionInfoObjects
{
    internal class MethodAttribute : IMethodAttribute
    {
        private readonly string attributeName;

        public MethodAttribute(string attributeName)
        {
            this.attributeName = attributeName;
        }

        public override string ToString()
        {
            return attributeName;
        }
    }
}
