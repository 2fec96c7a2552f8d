/*
 * Adds to the contracts' IType whether its type arguments have been resolved.
 */
using Typemock.Productivity.Contracts.Common;

namespace TypeMock.Productivity.Common.Interfaces.CodeDom
{
    public interface IExtendedType : IType
    {
        bool AreTypeArgumentsResolved { get; }
    }
}
