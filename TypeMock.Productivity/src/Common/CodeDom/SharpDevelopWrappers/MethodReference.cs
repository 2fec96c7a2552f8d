/*
 * Wraps a parsed method or property as a list of parameters and decides whether that overload can
 * take the arguments already typed at a call site.
 */
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpDevelop.Dom;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers
{
    public class MethodReference : IMethodReference
    {
        public MethodReference(IMethodOrProperty method)
        {
            Parameters = new List<Interfaces.CodeDom.IParameter>();

            // Parameters are wrapped in their declared order, so a list position equals an
            // argument index.
            foreach (ICSharpCode.SharpDevelop.Dom.IParameter parameter in method.Parameters)
            {
                Parameters.Add(new Parameter(parameter));
            }
        }

        public IList<Interfaces.CodeDom.IParameter> Parameters { get; private set; }

        public bool CanMatchArgumentValues(IEnumerable<IArgument> arguments)
        {
            // With no arguments All returns true and the overload is kept; an argument whose type
            // could not be resolved never rules an overload out.
            return arguments.All(argument =>
                 {
                    if (argument.ArgumentType is TypeWrappers.UnknownType)
                        return true;

                     // An overload with no parameter at the argument's index cannot take the call.
                     if (argument.ArgumentIndex >= Parameters.Count)
                        return false;
                     Interfaces.CodeDom.IParameter correspondingParameter = Parameters[argument.ArgumentIndex];
                     // Otherwise the parameter's type must equal the argument's type, as judged by
                     // that type's Equals.
                     return correspondingParameter.Type.Equals(argument.ArgumentType);
                 });
        }
    }

}
