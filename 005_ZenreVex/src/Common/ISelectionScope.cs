namespace ZenreVex.Common
{
    /// <summary>
    /// Owns the selection of the selectable elements below it in the view model tree.
    /// </summary>
    public interface ISelectionScope
    {
        void OnSelectionInitiated(SelectionInitiatedArgs args);
    }
}
