// Stands in for SharpDevelop's Dom (ICSharpCode.SharpDevelop.Dom and .ReflectionLayer): classes, methods,
// parameters and return types, answered from Roslyn symbols (or, for ReflectionClass, from a System.Type).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;

namespace ICSharpCode.SharpDevelop.Dom
{
    public enum ClassType { Class, Enum, Interface, Struct, Delegate }

    public interface IClass
    {
        string Name { get; }
        string FullyQualifiedName { get; }
        string Namespace { get; }
        ClassType ClassType { get; }
        bool IsAbstract { get; }
        bool IsSealed { get; }
        IProjectContent ProjectContent { get; }
        List<IMethod> Methods { get; }
    }

    public interface IParameter
    {
        IReturnType ReturnType { get; }
    }

    public interface IMethodOrProperty
    {
        IList<IParameter> Parameters { get; }
    }

    public interface IMethod : IMethodOrProperty
    {
        bool IsConstructor { get; }
        bool IsAccessible(IClass callingClass, bool isClassInInheritanceTree);
    }

    public interface IReturnType
    {
        string Name { get; }
        string FullyQualifiedName { get; }
        string Namespace { get; }
        IClass GetUnderlyingClass();
        List<IMethod> GetMethods();
        ConstructedReturnType CastToConstructedReturnType();
    }

    public class DefaultReturnType : IReturnType
    {
        private readonly IClass c;

        public DefaultReturnType(IClass c)
        {
            this.c = c;
        }

        public string Name { get { return c.Name; } }
        public string FullyQualifiedName { get { return c.FullyQualifiedName; } }
        public string Namespace { get { return c.Namespace; } }
        public IClass GetUnderlyingClass() { return c; }
        public List<IMethod> GetMethods() { return c.Methods; }
        public virtual ConstructedReturnType CastToConstructedReturnType() { return null; }
    }

    /// <summary>
    /// A generic type with its type arguments; its methods are those of the constructed type.
    /// </summary>
    public class ConstructedReturnType : DefaultReturnType
    {
        public ConstructedReturnType(IClass c, IList<IReturnType> typeArguments) : base(c)
        {
            TypeArguments = typeArguments;
        }

        public IList<IReturnType> TypeArguments { get; private set; }
        public override ConstructedReturnType CastToConstructedReturnType() { return this; }
    }

    /// <summary>
    /// A type parameter such as T.
    /// </summary>
    public class GenericReturnType : IReturnType
    {
        public GenericReturnType(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public string FullyQualifiedName { get { return Name; } }
        public string Namespace { get { return ""; } }
        public IClass GetUnderlyingClass() { return null; }
        public List<IMethod> GetMethods() { return new List<IMethod>(); }
        public ConstructedReturnType CastToConstructedReturnType() { return null; }
    }

    /// <summary>
    /// The type of a local declared with var: its initializer's type ("?" when that is unknown).
    /// </summary>
    public class InferredReturnType : IReturnType
    {
        private readonly IReturnType baseType;

        public InferredReturnType(IReturnType baseType)
        {
            this.baseType = baseType;
        }

        public string Name { get { return baseType.Name; } }
        public string FullyQualifiedName { get { return baseType.FullyQualifiedName; } }
        public string Namespace { get { return baseType.Namespace; } }
        public IClass GetUnderlyingClass() { return baseType.GetUnderlyingClass(); }
        public List<IMethod> GetMethods() { return baseType.GetMethods(); }
        public ConstructedReturnType CastToConstructedReturnType() { return baseType.CastToConstructedReturnType(); }
    }

    /// <summary>
    /// Maps Roslyn symbols to the Dom's classes, methods and return types.
    /// </summary>
    internal class RoslynDom
    {
        private static readonly SymbolDisplayFormat QualifiedName = new SymbolDisplayFormat(
            typeQualificationStyle: SymbolDisplayTypeQualificationStyle.NameAndContainingTypesAndNamespaces);

        internal RoslynDom(DefaultProjectContent projectContent, Compilation compilation)
        {
            ProjectContent = projectContent;
            Compilation = compilation;
        }

        internal DefaultProjectContent ProjectContent { get; private set; }
        internal Compilation Compilation { get; private set; }

        internal IReturnType ToReturnType(ITypeSymbol type)
        {
            if (type is ITypeParameterSymbol)
                return new GenericReturnType(type.Name);
            var named = type as INamedTypeSymbol;
            if (named != null && named.IsGenericType && !named.IsUnboundGenericType && !named.Equals(named.OriginalDefinition, SymbolEqualityComparer.Default))
                return new ConstructedReturnType(new RoslynClass(this, named), named.TypeArguments.Select(ToReturnType).ToList());
            return new DefaultReturnType(new RoslynClass(this, type));
        }

        internal class RoslynClass : IClass
        {
            private readonly RoslynDom dom;

            internal RoslynClass(RoslynDom dom, ITypeSymbol symbol)
            {
                this.dom = dom;
                Symbol = symbol;
            }

            internal ITypeSymbol Symbol { get; private set; }
            private bool IsUnknown { get { return Symbol == null || Symbol.TypeKind == TypeKind.Error; } }

            public string Name
            {
                get { return IsUnknown ? "?" : Symbol.Name.Length > 0 ? Symbol.Name : Symbol.ToDisplayString(); }
            }

            public string FullyQualifiedName
            {
                get { return IsUnknown ? "?" : Symbol.OriginalDefinition.ToDisplayString(QualifiedName); }
            }

            public string Namespace
            {
                get
                {
                    if (IsUnknown)
                        return "?";
                    return Symbol.ContainingNamespace == null || Symbol.ContainingNamespace.IsGlobalNamespace ? "" : Symbol.ContainingNamespace.ToDisplayString();
                }
            }

            public ClassType ClassType
            {
                get
                {
                    switch (Symbol.TypeKind)
                    {
                        case TypeKind.Interface: return ClassType.Interface;
                        case TypeKind.Enum: return ClassType.Enum;
                        case TypeKind.Struct: return ClassType.Struct;
                        case TypeKind.Delegate: return ClassType.Delegate;
                        default: return ClassType.Class;
                    }
                }
            }

            public bool IsAbstract { get { return Symbol.IsAbstract; } }
            public bool IsSealed { get { return Symbol.IsSealed; } }
            public IProjectContent ProjectContent { get { return dom.ProjectContent.GetContentOf(Symbol.ContainingAssembly); } }

            public List<IMethod> Methods
            {
                get
                {
                    return Symbol.GetMembers().OfType<IMethodSymbol>()
                        .Where(m => (m.MethodKind == MethodKind.Constructor && !m.IsImplicitlyDeclared) || m.MethodKind == MethodKind.Ordinary)
                        .Select(m => (IMethod)new RoslynMethod(dom, m)).ToList();
                }
            }
        }

        internal class RoslynMethod : IMethod
        {
            private readonly RoslynDom dom;
            private readonly IMethodSymbol symbol;

            internal RoslynMethod(RoslynDom dom, IMethodSymbol symbol)
            {
                this.dom = dom;
                this.symbol = symbol;
            }

            public bool IsConstructor { get { return symbol.MethodKind == MethodKind.Constructor; } }

            public IList<IParameter> Parameters
            {
                get { return symbol.Parameters.Select(p => (IParameter)new RoslynParameter(dom.ToReturnType(p.Type))).ToList(); }
            }

            public bool IsAccessible(IClass callingClass, bool isClassInInheritanceTree)
            {
                var caller = callingClass as RoslynClass;
                return caller != null && caller.Symbol is INamedTypeSymbol
                    ? dom.Compilation.IsSymbolAccessibleWithin(symbol, caller.Symbol)
                    : dom.Compilation.IsSymbolAccessibleWithin(symbol, dom.Compilation.Assembly);
            }
        }

        private class RoslynParameter : IParameter
        {
            internal RoslynParameter(IReturnType returnType)
            {
                ReturnType = returnType;
            }

            public IReturnType ReturnType { get; private set; }
        }
    }
}

namespace ICSharpCode.SharpDevelop.Dom.ReflectionLayer
{
    /// <summary>
    /// A class read from a loaded System.Type (the add-in uses it for a literal's type).
    /// </summary>
    public class ReflectionClass : IClass
    {
        private readonly Type type;

        /// <summary>
        /// The declaring type is not kept here, so the class has no enclosing type, whereas
        /// SharpDevelop's ReflectionClass records it as its declaring type.
        /// </summary>
        public ReflectionClass(ICompilationUnit compilationUnit, Type type, string fullName, IClass declaringType)
        {
            this.type = type;
            FullyQualifiedName = fullName;
            ProjectContent = compilationUnit.ProjectContent;
        }

        public string Name { get { return type.Name; } }
        public string FullyQualifiedName { get; private set; }
        public string Namespace { get { return type.Namespace ?? ""; } }

        public ClassType ClassType
        {
            get
            {
                if (type.IsInterface) return ClassType.Interface;
                if (type.IsEnum) return ClassType.Enum;
                if (type.IsValueType) return ClassType.Struct;
                return typeof(Delegate).IsAssignableFrom(type) ? ClassType.Delegate : ClassType.Class;
            }
        }

        public bool IsAbstract { get { return type.IsAbstract; } }
        public bool IsSealed { get { return type.IsSealed; } }
        public IProjectContent ProjectContent { get; private set; }

        /// <summary>
        /// Asking for the methods throws NotSupportedException here, whereas SharpDevelop's
        /// ReflectionClass lists the methods it read from the System.Type.
        /// </summary>
        public List<IMethod> Methods
        {
            get { throw new NotSupportedException("ReflectionClass.Methods"); }
        }
    }
}
