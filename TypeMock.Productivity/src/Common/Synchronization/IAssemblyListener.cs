/*
 * A callback that receives a full path when something it watches changes.
 */
namespace TypeMock.Productivity.Common.Synchronization
{
    public interface IAssemblyListener
    {
        void OnChange(string fullPath);
    }
}
