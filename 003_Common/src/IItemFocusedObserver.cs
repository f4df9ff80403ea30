namespace Common
{
    /// <summary>
    /// Told by ListBoxItemHelper when an item gets focus; item is the element's DataContext.
    /// </summary>
    public interface IItemFocusedObserver
    {
        void OnItemFocused(object item);
    }
}
