/*
 * Describes a type by its name forms, namespace and generic arguments, plus flags for its kind;
 * TypeArguments drives the namespace walk that fills a suggestion's using statements.
 */
namespace Typemock.Productivity.Contracts.Common
{
    public interface IType
    {
        string Name { get; }
        string NameWithoutGenericArguments { get; }
        string FullyQualifiedName { get; }
        string Namespace { get; }
        IType[] TypeArguments { get; }
        
        bool IsInterface { get; }
        bool IsValueType { get; }
        bool IsAbstract { get; }
        bool IsSealed { get; }
        bool IsDelegate { get; }
        bool IsEnum { get; }
        bool IsStruct { get; }
        bool IsInMscorlib { get; }
    }
}
