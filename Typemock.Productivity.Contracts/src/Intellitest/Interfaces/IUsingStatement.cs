namespace Typemock.Productivity.Contracts.Intellitest.Interfaces
{
    /// <summary>
    /// One namespace a suggestion needs imported; ToString gives the namespace.
    /// </summary>
    public interface IUsingStatement
    {
    }
}
