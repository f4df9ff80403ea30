/*
 * Tracks progress of a range report build through its finding, data loading, statistics and saving
 * phases, and presents it to a progress display. Each phase has an On…Started method that sets its
 * flag and description and raises CurrentOperationChanged, and an On…Completed method that clears
 * the flag; the per-item methods in between increment counters. ProgressDetails and
 * ProgressPercents read the flags and counters to build text and a percentage.
 * OnFindingPlayersStarted must be called first, because it creates the stopwatch that the later
 * phases restart, read and stop.
 */
using System;
using System.Diagnostics;
using Common;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    public class RangeReportBuildObserver : IRangeReportBuildObserver, IProgressProvider
    {
        /// <summary>
        /// The players to check while finding, given at construction.
        /// </summary>
        private readonly int _totalToFind;
        private string _currentOperationDescription;
        private bool _performingProgresslessOperation;
        private int _handsToProcess;
        private int _handsProcessed;

        /// <summary>
        /// Each phase flag is tested in the same order by ProgressDetails and ProgressPercents:
        /// finding, then loading, then statistics, and the first one set decides the result.
        /// </summary>
        public bool IsFindingPlayers;
        public bool IsLoadingData;
        public bool IsSaving;
        public bool IsCalculatingStatistics;

        /// <summary>
        /// Both totals only grow: OnStatCaseOppsFound adds to both, and OnStatOppFound adds one to
        /// StatOpps alone.
        /// </summary>
        public int StatCases;
        public int StatOpps;

        public int FoundPlayers;
        public int PlayersProcessedWhileFinding;

        public int LoadedPlayers;

        /// <summary>
        /// Stays null until OnFindingPlayersStarted runs, so ElapsedTime and the statistics text
        /// need that call first.
        /// </summary>
        private Stopwatch _sw;

        /// <summary>
        /// totalToFind is how many players finding goes through (the players count).
        /// </summary>
        public RangeReportBuildObserver(int totalToFind)
        {
            _totalToFind = totalToFind;
        }

        public string ProgressDetails
        {
            get
            {
                if (IsFindingPlayers)
                    return $"{FoundPlayers}/{_totalToFind} {Properties.RangeResearch.PlayersFound}";

                // Loaded players are shown against the players found, so the finding phase sets
                // the denominator for loading.
                if (IsLoadingData)
                    return $"{LoadedPlayers}/{FoundPlayers} {Properties.RangeResearch.PlayersLoaded}";

                if (IsCalculatingStatistics)
                {
                    // The share is rounded to a whole percent and shown as 0 when there are no
                    // opportunities; for example, 1 case in 3 opportunities gives 33.3, shown as
                    // 33%.
                    return $"{StatCases}/{StatOpps} " +
                        $"({(StatOpps == 0 ? 0 : Math.Round(StatCases * 100.0 / StatOpps))}%), " +
                        $"{HandsProcessed}/{HandsToProcess} {Properties.RangeResearch.HandsProcessed}, " +
                        $"{(HandsProcessed / _sw.Elapsed.TotalSeconds).Rounded(0)} {Properties.MainWindow.HandsPerSecond}";
                }

                // When no tracked phase is active, including while saving, there is no detail
                // text.
                return null;
            }
        }

        public string CurrentOperationDescription
        {
            get => _currentOperationDescription;
            private set => _currentOperationDescription = value;
        }

        public TimeSpan ElapsedTime => _sw.Elapsed;

        public double ProgressPercents
        {
            get
            {
                if (IsFindingPlayers)
                    return (double)PlayersProcessedWhileFinding / _totalToFind * 100;

                if (IsLoadingData)
                    return FoundPlayers > 0 ? ((double)LoadedPlayers / FoundPlayers) * 100 : 100.0;

                if (IsCalculatingStatistics)
                    return HandsToProcess > 0 ? ((double)HandsProcessed / HandsToProcess) * 100 : 100.0;

                // Any state outside the three tracked phases, such as saving or idle, reports full
                // progress.
                return 100.0;
            }
        }

        public bool PerformingProgresslessOperation
        {
            get => _performingProgresslessOperation;
            private set => _performingProgresslessOperation = value;
        }

        public event Action CurrentOperationChanged;

        public event Action Started;

        public event Action Completed;

        public event Action Changed;

        public int HandsToProcess
        {
            get => _handsToProcess;
            set => _handsToProcess = value;
        }

        public int HandsProcessed
        {
            get => _handsProcessed;
            set => _handsProcessed = value;
        }

        public void OnFindingPlayersStarted()
        {
            // The stopwatch is created here and not reset by later phases except the statistics
            // phase.
            _sw = Stopwatch.StartNew();

            IsFindingPlayers = true;
            CurrentOperationDescription = Properties.RangeResearch.FindingPlayers;

            CurrentOperationChanged?.Invoke();
            // Started is raised only here, so this call marks the start of the whole build.
            Started?.Invoke();
        }

        public void OnFindingPlayerProcessed()
        {
            PlayersProcessedWhileFinding++;
        }

        public void OnPlayerFound()
        {
            FoundPlayers++;
        }

        public void OnFindingPlayersCompleted()
        {
            IsFindingPlayers = false;
        }

        public void OnCalculatingStatsCompleted()
        {
            IsCalculatingStatistics = false;
        }

        public void OnStatCaseOppsFound(int cases, int opps)
        {
            StatCases += cases;
            StatOpps += opps;
        }
        public void OnStatOppFound()
        {
            StatOpps++;
        }

        public void OnCalculatingStatsStarted()
        {
            // Restarting zeroes the elapsed time, so ElapsedTime afterwards covers statistics and
            // saving only.
            _sw.Restart();

            IsCalculatingStatistics = true;

            CurrentOperationDescription = Properties.RangeResearch.CalculatingStatistics;
            CurrentOperationChanged?.Invoke();
        }

        public void OnLoadingDataStarted()
        {
            IsLoadingData = true;

            CurrentOperationDescription = Properties.RangeResearch.BuildingData;
            CurrentOperationChanged?.Invoke();
        }

        public void OnPlayersDataLoaded()
        {
            LoadedPlayers++;
        }

        public void OnLoadingDataCompleted()
        {
            IsLoadingData = false;
        }

        public void OnSavingStarted()
        {
            IsSaving = true;

            // Saving has no counter, so the display is told there is no measurable progress for
            // it.
            PerformingProgresslessOperation = true;
            CurrentOperationDescription = Properties.RangeResearch.SavingResults;
            CurrentOperationChanged?.Invoke();
        }

        public void OnSavingCompleted()
        {
            IsSaving = false;
            // Completed is raised before the stopwatch stops, so handlers reading ElapsedTime
            // still get a running value.
            Completed?.Invoke();

            _sw.Stop();
        }
    }
}
