/*
 * Declares worker lifecycle callbacks: preview and final notices for start and for stop, plus one
 * for completion.
 */
namespace ZenreVex.Import
{
    public interface IWorkerObserver
    {
        void OnPreviewStarted();
        void OnStarted();
        void OnPreviewStopped();
        void OnStopped();
        void OnCompleted();
    }

    /// <summary>
    /// Because this interface is contravariant in T, an observer of a base item type can be used
    /// where an observer of a derived type is expected.
    /// </summary>
    public interface IEnumerationWorkerObserver<in T> : IWorkerObserver
    {
        void OnItemHandled(T item);
    }
}
