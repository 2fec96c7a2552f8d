/*
 * Exposes an invocation argument's extended type and its index in the argument list.
 */
namespace TypeMock.Productivity.Common.Interfaces.CodeDom
{
    public interface IArgument
    {
        IExtendedType ArgumentType { get; }
        int ArgumentIndex { get; }
    }
}
