using System;
using System.Diagnostics;
using System.Threading;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Follows building statistics: hands handled and failed against the number to build, the
    /// speed, and the tournament summaries built after the hands.
    /// </summary>
    public class BuildStatsWorkerObserver : IBuildStatsWorkerObserver, ITournamentSummariesImportObserver, IProgressProvider, IDisposable
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private int _handsProcessed;
        private int _errors;
        private int _tournamentSummariesBuilt;

        public event Action Started;
        public event Action Completed;

        /// <summary>
        /// Raised once, when the first hand has been handled.
        /// </summary>
        public event Action FirstItemHandled;

        public int HandsCountToImport { get; set; }

        public int HandsProcessedCount => _handsProcessed;

        public int ErrorsCount => _errors;

        public int TournamentSummariesBuilt => _tournamentSummariesBuilt;

        public bool PerformingProgresslessOperation { get; set; }

        public string CurrentOperationDescription { get; set; }

        public TimeSpan ElapsedTime => _stopwatch.Elapsed;

        /// <summary>
        /// Hands handled per second.
        /// </summary>
        public double Speed => _stopwatch.Elapsed.TotalSeconds > 0 ? _handsProcessed / _stopwatch.Elapsed.TotalSeconds : 0;

        public double ProgressPercents => HandsCountToImport > 0 ? Math.Min(100d, _handsProcessed * 100d / HandsCountToImport) : 0;

        public string ProgressDetails => $"{_handsProcessed} / {HandsCountToImport} hands, {_errors} errors";

        public void OnPreviewStarted()
        {
        }

        public void OnStarted()
        {
            _stopwatch.Start();
            Started?.Invoke();
        }

        public void OnPreviewStopped()
        {
        }

        public void OnStopped()
        {
            _stopwatch.Stop();
            Completed?.Invoke();
        }

        public void OnCompleted()
        {
            _stopwatch.Stop();
            Completed?.Invoke();
        }

        public void OnItemHandled(Hand item)
        {
            if (Interlocked.Increment(ref _handsProcessed) == 1)
                FirstItemHandled?.Invoke();
        }

        public void OnErrorInHand(Hand hand)
        {
            Interlocked.Increment(ref _errors);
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
            _stopwatch.Stop();
        }
    }
}
