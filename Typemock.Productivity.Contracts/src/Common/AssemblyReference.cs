/*
 * Represents one assembly reference as a path plus a copy-local flag, with value equality: two
 * instances match when their paths agree ignoring case and their CopyLocal flags agree, and both
 * operators route through that same comparison.
 */
using System;
using System.IO;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace Typemock.Productivity.Contracts.Common
{
    public class AssemblyReference : IAssemblyReference
    {
        public string AssemblyPath { get; private set; }

        /// <summary>
        /// Derived from AssemblyPath on each read, so for C:\Libs\Foo.dll it yields Foo.dll.
        /// </summary>
        public string AssemblyFileName
        {
            get { return Path.GetFileName(AssemblyPath); }
        }

        public bool CopyLocal { get; set; }

        public AssemblyReference(string assemblyName, bool copyLocal)
        {
            AssemblyPath = assemblyName;
            CopyLocal = copyLocal;
        }

        public bool Equals(AssemblyReference other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return AssemblyPath.Equals(other.AssemblyPath, StringComparison.InvariantCultureIgnoreCase) && CopyLocal.Equals(other.CopyLocal);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type match is required, so an instance of a derived class never equals an
            // AssemblyReference here.
            if (obj.GetType() != typeof(AssemblyReference))
            {
                return false;
            }
            return Equals((AssemblyReference)obj);
        }

        public override int GetHashCode()
        {
            // Only the path feeds the hash, with the same case-insensitive comparer that Equals
            // uses, so paths differing only in case hash alike, and two references differing only
            // in CopyLocal share a hash yet compare unequal.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(AssemblyPath)*397;
        }

        public static bool operator ==(AssemblyReference left, AssemblyReference right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(AssemblyReference left, AssemblyReference right)
        {
            return !Equals(left, right);
        }
    }
}
