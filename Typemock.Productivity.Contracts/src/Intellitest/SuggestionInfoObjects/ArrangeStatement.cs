/*
 * Wraps one arrange code line; the string is stored as given, null included, and handed back
 * unchanged only through ToString.
 */
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace Typemock.Productivity.Contracts.Intellitest.SuggestionInfoObjects
{
    internal class ArrangeStatement : IArrangeStatement
    {
        private readonly string statement;

        public ArrangeStatement(string statement)
        {
            this.statement = statement;
        }

        public override string ToString()
        {
            return statement;
        }
    }
}
