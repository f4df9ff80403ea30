namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// An entry a search runs over. SearchText is what the query is matched against;
    /// HitsSearchCriteria holds whether the last search matched it.
    /// </summary>
    public interface ISearchableItem
    {
        string SearchText { get; }

        bool HitsSearchCriteria { get; set; }
    }
}
