namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Told each time the data of one more player of a report is loaded.
    /// </summary>
    public interface IReportLoadingObserver
    {
        void OnPlayerDataLoaded();
    }
}
