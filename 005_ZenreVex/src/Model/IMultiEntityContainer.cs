namespace ZenreVex.Model
{
    /// <summary>
    /// Content that shows one multi entity (a filter or an expression stat), referenced by its id.
    /// </summary>
    public interface IMultiEntityContainer
    {
        int EntityId { get; set; }
    }
}
