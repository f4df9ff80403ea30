namespace Common
{
    /// <summary>
    /// Told by ParentWindowObserverHelper once the element has loaded inside its window.
    /// </summary>
    public interface IParentWindowLoadedObserver
    {
        void OnParentWindowLoaded();
    }
}
