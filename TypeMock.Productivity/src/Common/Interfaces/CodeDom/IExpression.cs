using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.Interfaces.CodeDom
{
    /// <summary>
    /// The parsed expression at the suggestion location.
    /// </summary>
    public interface IExpression
    {
        /// <summary>
        /// Indicates whether the suggestionLocation is in some method's invocation arguments.
        /// </summary>
        bool IsInMethodArguments { get; }
        CodeFile CodeFile { get; }

        /// <summary>
        /// Tells an empty argument slot apart from one that already has text typed in it.
        /// </summary>
        bool DoesCurrentArgumentHaveText();
    }
}
