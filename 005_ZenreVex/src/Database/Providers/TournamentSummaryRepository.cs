/*
 * Caches parsed tournament summaries in memory, keyed by tournament id and room. The cache is
 * filled from the tournament_summaries table once, either on the first lookup or by an explicit
 * Load or LoadAsync call. Every read and write of the dictionary happens under lockObj, and Load
 * holds that lock for the whole query, so lookups wait for a running load to finish. Summary text
 * is not cached; FindSummaryText queries it on each call.
 */
namespace ZenreVex.Database.Providers
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using global::Common;

    using ZenreVex.Common;
    using ZenreVex.Database.Interfaces;
    using ZenreVex.ParseAndProcess.Entities;
    using ZenreVex.Poker;

    using JetBrains.Annotations;

    using Npgsql;

    public partial class TournamentSummaryRepository : ITournamentSummaryTextProvider
    {
        private partial struct SummaryKey
        {
            /// <summary>
            /// Ids are paired with the room, so the same tournament number from two rooms gives two
            /// distinct keys.
            /// </summary>
            private Rooms Room;
            private long TournamentId;

            public SummaryKey(long tournamentId, Rooms room)
            {
                this.TournamentId = tournamentId;
                this.Room = room;
            }

            /// <summary>
            /// Keys built from parsed data use its own TournamentId and Room, which matches the
            /// keys FindSummary builds from its arguments.
            /// </summary>
            public SummaryKey(TournamentSummaryParseData data) : this(data.TournamentId, data.Room)
            {
            }
        }

        private readonly Dictionary<SummaryKey, TournamentSummaryParseData> summaries =
            new Dictionary<SummaryKey, TournamentSummaryParseData>();

        private readonly object lockObj = new object();

        /// <summary>
        /// Reset when a load starts and set in its finally block, so waiters are released even if
        /// the query throws.
        /// </summary>
        private readonly ManualResetEvent loadingFinishedEvent = new ManualResetEvent(false);

        public bool IsLoading { get; private set; }

        public bool IsLoaded { get; private set; }

        [CanBeNull]
        public TournamentSummaryParseData FindSummary(long tournamentId, Rooms room)
        {
            TournamentSummaryParseData summaryParseData;
            lock (this.lockObj)
            {
                // Because this runs under the lock, the first lookup also pays for reading the
                // whole table.
                this.LoadIfNotLoaded();
                this.summaries.TryGetValue(new SummaryKey(tournamentId, room), out summaryParseData);
            }

            return summaryParseData;
        }

        public void Add([NotNull] TournamentSummaryParseData data)
        {
            lock (this.lockObj)
            {
                var key = new SummaryKey(data);
                // A second summary for the same tournament and room is refused rather than
                // overwriting the first.
                if (this.summaries.ContainsKey(key))
                {
                    throw new InvalidOperationException(
                        string.Format("Tournament summary for tournament #{0} has been already added to cache", data.TournamentId));
                }

                this.summaries.Add(key, data);
            }
        }

        [NotNull]
        public async Task LoadAsync()
        {
            await Task.Run(
                () =>
                    {
                        this.Load();
                    });
        }

        public void LoadIfNotLoaded()
        {
            lock (this.lockObj)
            {
                if (this.IsLoading)
                {
                    this.WaitUntilLoaded();
                    return;
                }

                if (!this.IsLoaded)
                {
                    this.Load();
                }
            }
        }

        public void Load()
        {
            // Checked before taking the lock, so calls after a finished load return without
            // contending for it.
            if (this.IsLoading || this.IsLoaded)
            {
                return;
            }

            lock (this.lockObj)
            {
                LogSessions.Database.EnterMethod("TournamentSummaryRepository.Load");

                this.loadingFinishedEvent.Reset();
                this.IsLoading = true;
                try
                {
                var count = 0;
                var summaryTime = System.Diagnostics.Stopwatch.StartNew();
                foreach (
                    var summary in
                        "select data from tournament_summaries".ExecuteQuery<TournamentSummaryParseData>(
                            dr => ((byte[])dr[0]).Deserialize<TournamentSummaryParseData>()))
                {
                    count++;
                    // AddIfNotExists is used here instead of Add, so a key already present, such
                    // as one added before this load, does not throw.
                    this.summaries.AddIfNotExists(new SummaryKey(summary), summary);
                }

                summaryTime.Stop();
                LogSessions.Database.LogMessage($"Loaded {count} summaries for {summaryTime.Elapsed}.");
                // Only reached when every row was read; if the query throws, IsLoaded stays false
                // and a later call will try again.
                this.IsLoaded = true;
                }
                finally
                {
                    this.IsLoading = false;
                    this.loadingFinishedEvent.Set();
                }

                LogSessions.Database.LeaveMethod("TournamentSummaryRepository.Load");
            }
        }

        public void WaitUntilLoaded()
        {
            this.loadingFinishedEvent.WaitOne();
        }

        public string FindSummaryText(long tournamentId, Rooms room)
        {
            // Room is written as its ushort number to match room_id; this reads the summary
            // column, not the serialized data the cache uses.
            return $"select summary from tournament_summaries where tournament_id = {tournamentId} and room_id = {(ushort)room}".ExecuteString();
        }
    }
}
