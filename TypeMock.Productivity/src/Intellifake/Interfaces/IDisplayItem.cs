/*
 * Shared contract for on-screen items: visibility, height, and hiding.
 */
namespace TypeMock.Productivity.Intellifake.Interfaces
{
    public interface IDisplayItem
    {
        bool Visible { get; }
        int Height { get; }
        void Hide();
    }
}
