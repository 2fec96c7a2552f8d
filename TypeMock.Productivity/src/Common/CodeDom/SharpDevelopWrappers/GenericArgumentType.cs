/*
 * Wraps a SharpDevelop return type used as a generic argument, overriding two answers and
 * inheriting the rest from SharpDevelopType.
 */
using ICSharpCode.SharpDevelop.Dom;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers.TypeWrappers;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers
{
    public class GenericArgumentType : SharpDevelopType
    {
        public GenericArgumentType(IReturnType type) : base(type)
        {
        }

        /// <summary>
        /// Both overrides are constant, whatever the wrapped type is.
        /// </summary>
        public override bool IsInterface => false;

        public override bool AreTypeArgumentsResolved => false;
    }
}
