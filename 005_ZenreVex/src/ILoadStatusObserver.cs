using ClientServerCommon;

namespace ZenreVex
{
    /// <summary>
    /// Shown the progress of the program's start: each step's status text, and the server
    /// connection being lost and back.
    /// </summary>
    public interface ILoadStatusObserver : IConnectionObserver
    {
        void OnStatusChanged(string newStatus);
    }
}
