/*
 * Stands for a parameter type whose namespace is "?", and TypeFactory returns it in place of a
 * real wrapper. Every member it overrides throws InvalidOperationException. Callers must therefore
 * tell this wrapper apart by its runtime type before asking for a name or any type flag.
 */
using System;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers.TypeWrappers
{
    public class UnknownType : TypeBase
    {
        /// <summary>
        /// Throwing rather than returning a placeholder name means a missed check shows up as an
        /// exception at the first read, not as a wrong value further on.
        /// </summary>
        public override string Name
        {
            get { throw new InvalidOperationException(); }
        }

        public override string NameWithoutGenericArguments
        {
            get { throw new InvalidOperationException(); }
        }

        public override bool IsInterface
        {
            get { throw new InvalidOperationException(); }
        }

        public override bool IsValueType
        {
            get { throw new InvalidOperationException(); }
        }

        public override bool IsAbstract
        {
            get { throw new InvalidOperationException(); }
        }

        public override bool IsSealed
        {
            get { throw new InvalidOperationException(); }
        }

        public override bool IsDelegate
        {
            get { throw new InvalidOperationException(); }
        }

        public override bool IsEnum
        {
            get { throw new InvalidOperationException(); }
        }

        public override bool IsStruct
        {
            get { throw new InvalidOperationException(); }
        }

        public override string FullyQualifiedName
        {
            get { throw new InvalidOperationException(); }
        }


        public override string Namespace
        {
            get { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Even AreTypeArgumentsResolved throws, so none of the overridden members can be used to
        /// ask whether this type is known.
        /// </summary>
        public override bool AreTypeArgumentsResolved
        {
            get { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// IsInMscorlib throws like the flags above, so membership in the core library cannot be
        /// tested either.
        /// </summary>
        public override bool IsInMscorlib
        {
            get { throw new InvalidOperationException(); }
        }
    }
}
