/*
 * Read side of a suggestion: its title, its variable name and four enumerations of what providers
 * added; in the shown implementations each item exposes its text only through ToString.
 */
using System.Collections.Generic;

namespace Typemock.Productivity.Contracts.Intellitest.Interfaces
{
    public interface ISuggestionInfo
    {
        string SuggestionTitle { get; }
        string VariableName { get; }
        IEnumerable<IAssemblyReference> AssemblyReferences { get; }
        IEnumerable<IUsingStatement> UsingStatements { get; }
        IEnumerable<IMethodAttribute> MethodAttributes { get; }
        IEnumerable<IArrangeStatement> ArrangeStatements { get; }
    }
}
