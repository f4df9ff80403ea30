namespace Common
{
    /// <summary>
    /// Told by ListBoxItemHelper when an item is clicked; item is the element's DataContext.
    /// </summary>
    public interface IMouseClickOnItemObserver
    {
        void OnMouseClickOnItem(object item);
    }
}
