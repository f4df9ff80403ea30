using System;
using System.Threading;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Follows building statistics: hands handled and failed against the number to build, the
    /// speed, and the tournament summaries built after the hands.
    /// </summary>
    public class BuildStatsWorkerObserver : ImportObserverBase, IBuildStatsWorkerObserver, ITournamentSummariesImportObserver, IDisposable
    {
        private int _handsProcessed;
        private int _tournamentSummariesBuilt;

        /// <summary>
        /// Raised once, when the first hand has been handled.
        /// </summary>
        public event Action FirstItemHandled;

        public int HandsCountToImport { get; set; }

        public int HandsProcessedCount => _handsProcessed;

        public int TournamentSummariesBuilt => _tournamentSummariesBuilt;

        /// <summary>
        /// Hands handled per second.
        /// </summary>
        public double Speed => Stopwatch.Elapsed.TotalSeconds > 0 ? _handsProcessed / Stopwatch.Elapsed.TotalSeconds : 0;

        public override double ProgressPercents => HandsCountToImport > 0 ? Math.Min(100d, _handsProcessed * 100d / HandsCountToImport) : 0;

        public override string ProgressDetails => $"{_handsProcessed} / {HandsCountToImport} hands, {ErrorsCount} errors";

        public void OnItemHandled(Hand item)
        {
            if (Interlocked.Increment(ref _handsProcessed) == 1)
                FirstItemHandled?.Invoke();
        }

        public void OnErrorInHand(Hand hand)
        {
            CountError();
        }

        public void OnPreviewSavePlayersCache()
        {
            CurrentOperationDescription = "Saving players";
            PerformingProgresslessOperation = true;
        }

        public void OnPlayersCacheSaved()
        {
            PerformingProgresslessOperation = false;
        }

        public void OnSummaryImported()
        {
            Interlocked.Increment(ref _tournamentSummariesBuilt);
        }

        public void OnSummariesImportCompleted()
        {
        }

        public void Dispose()
        {
            Stopwatch.Stop();
        }
    }
}
