/*
 * Describes a method by its parameter list and whether a set of argument values could match it.
 */
using System.Collections.Generic;

namespace TypeMock.Productivity.Common.Interfaces.CodeDom
{
    public interface IMethodReference
    {
        IList<IParameter> Parameters { get; }
        bool CanMatchArgumentValues(IEnumerable<IArgument> arguments);
    }
}
