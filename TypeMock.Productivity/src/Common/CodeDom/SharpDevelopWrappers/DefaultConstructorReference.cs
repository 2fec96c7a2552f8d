/*
 * A method reference for a constructor with no parameters: its parameter list is empty and it
 * reports that no set of arguments can ever match it.
 */
using System.Collections.Generic;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers
{
    internal class DefaultConstructorReference : IMethodReference
    {
        public IList<IParameter> Parameters { get; private set; }
        public DefaultConstructorReference()
        {
            Parameters=new List<IParameter>();
        }

        public bool CanMatchArgumentValues(IEnumerable<IArgument> arguments)
        {
            return false;
        }
    }
}
