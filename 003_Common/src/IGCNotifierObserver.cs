namespace Common
{
    /// <summary>
    /// Told by GCNotifier when a full garbage collection is about to start and when it has ended.
    /// </summary>
    public interface IGCNotifierObserver
    {
        void OnFullGCApproach();

        void OnFullGCCompleted();
    }
}
