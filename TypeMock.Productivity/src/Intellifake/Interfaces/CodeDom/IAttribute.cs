/*
 * Exposes only an attribute's name, as listed by IMethod.Attributes.
 */
namespace TypeMock.Productivity.Intellifake.Interfaces.CodeDom
{
    public interface IAttribute
    {
        string Name { get; }
    }
}
