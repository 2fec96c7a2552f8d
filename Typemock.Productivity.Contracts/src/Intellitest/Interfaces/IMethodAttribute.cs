namespace Typemock.Productivity.Contracts.Intellitest.Interfaces
{
    /// <summary>
    /// One attribute for the test method; ToString gives its name.
    /// </summary>
    public interface IMethodAttribute
    {
    }
}
