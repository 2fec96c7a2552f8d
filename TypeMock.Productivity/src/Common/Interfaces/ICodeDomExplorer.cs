using System.Collections.Generic;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.Interfaces
{
    public interface ICodeDomExplorer
    {
        /// <summary>
        /// Returns all IMethodReferences in the code-base that can match the passed in method.
        /// </summary>
        IEnumerable<IMethodReference> GetOverloadsForInvocation(IInvocationExpression invocationExpression);

        /// <summary>
        /// Returns arguments with their types resolved, for matching against overloads.
        /// </summary>
        IEnumerable<IArgument> ResolveArgumentTypes(IEnumerable<IArgument> arguments);
    }
}
