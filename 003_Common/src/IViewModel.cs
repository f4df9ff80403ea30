namespace Common
{
    /// <summary>
    /// Untyped view of a view model: its model as object, and applying the edits to it.
    /// </summary>
    public interface IViewModel
    {
        object Model { get; }

        void ApplyChanges();
    }
}
