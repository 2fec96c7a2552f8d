namespace Typemock.Productivity.Contracts.Intellitest.Interfaces
{
    /// <summary>
    /// One setup code line; ToString gives the line.
    /// </summary>
    public interface IArrangeStatement
    {
    }
}
