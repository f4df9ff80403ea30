namespace Common
{
    /// <summary>
    /// Told by ParentWindowObserverHelper when the window holding the element starts closing.
    /// </summary>
    public interface IParentWindowClosingObserver
    {
        void OnParentWindowClosing();
    }
}
