/*
 * Exposes a parameter's type through the same IExtendedType that arguments use.
 */
namespace TypeMock.Productivity.Common.Interfaces.CodeDom
{
    public interface IParameter
    {
        IExtendedType Type { get; }
    }
}
