namespace Common
{
    /// <summary>
    /// Told by DoubleClickHelper when the element it is attached to is double-clicked.
    /// </summary>
    public interface IDoubleClickObserver
    {
        void OnDoubleClick();
    }
}
