/*
 * A trace sink that writes a line of text with optional format arguments.
 */
namespace TypeMock.Productivity.Logging
{
    public interface ITracer
    {
        void WriteLine(string text, params object[] formatArgs);
    }
}
