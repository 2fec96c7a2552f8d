/*
 * Wraps a SharpDevelop IReturnType as the add-in's IType. Names and the namespace are read
 * straight from the return type, and the kind flags from the class that GetUnderlyingClass
 * resolves it to. TypeArguments builds new wrappers on every read, so one wrapper's argument tree
 * is rebuilt each time Name, AreTypeArgumentsResolved or Identity asks for it. Because of that,
 * equality and hashing compare the computed Identity text rather than references.
 */
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpDevelop.Dom;
using Typemock.Productivity.Contracts.Common;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers.TypeWrappers
{
    /// <summary>
    /// Wraps a SharpDevelop return type. Two wrappers are equal when they name the same type with
    /// the same type arguments.
    /// </summary>
    public class SharpDevelopType : TypeBase
    {
        private const string MSCORLIB = "mscorlib";

        /// <summary>
        /// C# keywords for the built-in types, as they are written in code, e.g. Foo&lt;int&gt;.
        /// </summary>
        private static readonly Dictionary<string, string> keywords = new Dictionary<string, string>
            {
                {"System.Boolean", "bool"}, {"System.Byte", "byte"}, {"System.SByte", "sbyte"},
                {"System.Char", "char"}, {"System.Int16", "short"}, {"System.UInt16", "ushort"},
                {"System.Int32", "int"}, {"System.UInt32", "uint"}, {"System.Int64", "long"},
                {"System.UInt64", "ulong"}, {"System.Single", "float"}, {"System.Double", "double"},
                {"System.Decimal", "decimal"}, {"System.String", "string"}, {"System.Object", "object"}
            };

        private readonly IReturnType returnType;

        public SharpDevelopType(IReturnType returnType)
        {
            this.returnType = returnType;
        }

        private IClass UnderlyingClass
        {
            get { return returnType.GetUnderlyingClass(); }
        }

        public override string Name
        {
            get
            {
                // Only a type without arguments is looked up in keywords. System.Int32 gives
                // "int", while List<int> is spelled as NameWithoutGenericArguments plus the
                // arguments' own Names joined by ", ". For example, Dictionary over System.String
                // and List<System.Int32> gives "Dictionary<string, List<int>>".
                if (TypeArguments.Length == 0)
                {
                    string keyword;
                    return keywords.TryGetValue(FullyQualifiedName, out keyword) ? keyword : NameWithoutGenericArguments;
                }
                return string.Format("{0}<{1}>", NameWithoutGenericArguments, string.Join(", ", TypeArguments.Select(type => type.Name).ToArray()));
            }
        }

        public override string NameWithoutGenericArguments
        {
            get { return returnType.Name; }
        }

        public override string FullyQualifiedName
        {
            get { return returnType.FullyQualifiedName; }
        }

        public override string Namespace
        {
            get { return returnType.Namespace; }
        }

        public override IType[] TypeArguments
        {
            get
            {
                // A type that is not constructed casts to null and gets an empty array rather than
                // null.
                ConstructedReturnType constructedType = returnType.CastToConstructedReturnType();
                if (constructedType == null)
                {
                    return new IType[0];
                }
                // A generic parameter such as T becomes a GenericArgumentType; any other argument
                // recurses as another SharpDevelopType.
                return constructedType.TypeArguments.Select(type => (IType)(type is GenericReturnType ? new GenericArgumentType(type) : new SharpDevelopType(type))).ToArray();
            }
        }

        public override bool IsInterface
        {
            get { return UnderlyingClass.ClassType == ClassType.Interface; }
        }

        public override bool IsValueType
        {
            // Only structs and enums count as value types; classes, interfaces and delegates give
            // false.
            get { return IsStruct || IsEnum; }
        }

        public override bool IsAbstract
        {
            get { return UnderlyingClass.IsAbstract; }
        }

        public override bool IsSealed
        {
            get { return UnderlyingClass.IsSealed; }
        }

        public override bool IsDelegate
        {
            get { return UnderlyingClass.ClassType == ClassType.Delegate; }
        }

        public override bool IsEnum
        {
            get { return UnderlyingClass.ClassType == ClassType.Enum; }
        }

        public override bool IsStruct
        {
            get { return UnderlyingClass.ClassType == ClassType.Struct; }
        }

        public override bool IsInMscorlib
        {
            // A class with no ProjectContent gives false. The assembly name must equal "mscorlib"
            // exactly, case included.
            get { return UnderlyingClass.ProjectContent != null && UnderlyingClass.ProjectContent.AssemblyName == MSCORLIB; }
        }

        /// <summary>
        /// False when a type argument, at any depth, is a generic parameter.
        /// </summary>
        public override bool AreTypeArgumentsResolved
        {
            // Each argument wrapper is cast to IExtendedType and asked in turn, so the check
            // recurses through nested arguments. All over an empty array is true, so a non-generic
            // type counts as resolved.
            get { return TypeArguments.All(type => ((IExtendedType)type).AreTypeArgumentsResolved); }
        }

        /// <summary>
        /// The full name with the type arguments' full names; null for a wrapper without a type.
        /// </summary>
        private string Identity
        {
            get
            {
                if (returnType == null)
                {
                    return null;
                }
                if (TypeArguments.Length == 0)
                {
                    return FullyQualifiedName;
                }
                // Unlike Name, this uses full names, no keywords and a bare comma. So
                // System.Collections.Generic.List over System.Int32 gives
                // "System.Collections.Generic.List<System.Int32>". Each argument is read as a
                // SharpDevelopType, since its Identity is taken recursively.
                return string.Format("{0}<{1}>", FullyQualifiedName, string.Join(",", TypeArguments.Select(type => ((SharpDevelopType)type).Identity).ToArray()));
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as SharpDevelopType;
            // A wrapper whose Identity is null equals nothing, not even itself, and GetHashCode
            // gives it 0.
            return other != null && Identity != null && Identity == other.Identity;
        }

        public override int GetHashCode()
        {
            return Identity == null ? 0 : Identity.GetHashCode();
        }
    }
}
