namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Told how a range report build goes: finding the players, loading their data, calculating
    /// the report's own stats over the stored hands.
    /// </summary>
    public interface IRangeReportBuildObserver
    {
        int HandsToProcess { get; set; }

        int HandsProcessed { get; set; }

        void OnFindingPlayersStarted();

        /// <summary>
        /// One more player was checked against the report.
        /// </summary>
        void OnFindingPlayerProcessed();

        void OnPlayerFound();

        void OnFindingPlayersCompleted();

        void OnLoadingDataStarted();

        void OnPlayersDataLoaded();

        void OnLoadingDataCompleted();

        void OnCalculatingStatsStarted();

        /// <summary>
        /// A hand gave cases of the stats out of opps opportunities.
        /// </summary>
        void OnStatCaseOppsFound(int cases, int opps);

        void OnCalculatingStatsCompleted();
    }
}
