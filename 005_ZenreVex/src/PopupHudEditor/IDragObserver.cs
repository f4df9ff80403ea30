namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Follows one drag of an editor item from start to release.
    /// </summary>
    public interface IDragObserver
    {
        void OnDragStarted();

        void OnDragDelta();

        void OnDragCompleted();
    }
}
