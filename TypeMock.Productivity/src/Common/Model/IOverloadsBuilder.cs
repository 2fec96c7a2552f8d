/*
 * Produces a sequence of method references, the overloads this builder finds.
 */
using System.Collections.Generic;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.Model
{
    public interface IOverloadsBuilder
    {
        IEnumerable<IMethodReference> GetOverloads();
    }
}
