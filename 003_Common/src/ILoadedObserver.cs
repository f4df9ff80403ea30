namespace Common
{
    /// <summary>
    /// Told by LoadedObserverHelper once the element it is attached to has loaded.
    /// </summary>
    public interface ILoadedObserver
    {
        void OnLoaded();
    }
}
