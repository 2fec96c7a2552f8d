/*
 * Declares the IExtendedType members as abstract for the concrete wrappers to supply.
 * TypeArguments is the one virtual member, and it defaults to no arguments.
 */
using Typemock.Productivity.Contracts.Common;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers.TypeWrappers
{
    /// <summary>
    /// Base of the add-in's type wrappers; a type has no type arguments unless a wrapper gives
    /// them.
    /// </summary>
    public abstract class TypeBase : IExtendedType
    {
        public abstract string Name { get; }
        public abstract string NameWithoutGenericArguments { get; }
        public abstract string FullyQualifiedName { get; }
        public abstract string Namespace { get; }

        public virtual IType[] TypeArguments
        {
            // A new empty array on each read. Callers can always test Length instead of checking
            // for null, for wrappers that never override this.
            get { return new IType[0]; }
        }

        public abstract bool IsInterface { get; }
        public abstract bool IsValueType { get; }
        public abstract bool IsAbstract { get; }
        public abstract bool IsSealed { get; }
        public abstract bool IsDelegate { get; }
        public abstract bool IsEnum { get; }
        public abstract bool IsStruct { get; }
        public abstract bool IsInMscorlib { get; }
        public abstract bool AreTypeArgumentsResolved { get; }
    }
}
