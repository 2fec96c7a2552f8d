using System.Collections.Generic;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.Interfaces.CodeDom
{
    public interface IInvocationExpression : IExpression
    {
        /// <summary>
        /// Location where the argument list begins.
        /// </summary>
        CodeLocation BeginningOfArgumentList { get; }
        /// <summary>
        /// Returns the code location relative to the containing method's body.
        /// </summary>
        CodeLocation LocationInContainingMethod { get; }
        /// <summary>
        /// Indicates the index of the current argument in the argument list. 
        /// Index starts from 0. 
        /// An index of -1 means we are not inside any argument at all.
        /// </summary>
        int IndexOfCurrentArgument { get; }
        /// <summary>
        /// Returns the arguments in call order.
        /// </summary>
        IEnumerable<IArgument> GetArguments();
    }
}
