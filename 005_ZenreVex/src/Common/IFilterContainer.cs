namespace ZenreVex.Common
{
    /// <summary>
    /// Content that is built on one filter, referenced by its id.
    /// </summary>
    public interface IFilterContainer
    {
        int FilterId { get; set; }
    }
}
