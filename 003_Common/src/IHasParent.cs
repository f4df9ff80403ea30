namespace Common
{
    /// <summary>
    /// A node that knows its parent; ViewModelTreeHelper walks these links upwards.
    /// </summary>
    public interface IHasParent
    {
        object Parent { get; }
    }
}
