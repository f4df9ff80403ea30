using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.Config;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads hand histories from a PokerTracker 4 database. Cash and tournament hands are kept
    /// apart: the raw text is in cash_hand_histories.history and tourney_hand_histories.history,
    /// keyed by id_hand, and the date of each hand is date_played in cash_hand_summary and
    /// tourney_hand_summary. Cash hands are returned before tournament hands.
    /// </summary>
    public class PT4Service : ISideTrackerService
    {
        public string DatabaseName { get; set; }

        public ServerConnection ServerConnection { get; set; }

        /// <summary>
        /// Highest cash and tournament hand ids already handed out by GetNewHands; null before the
        /// first call.
        /// </summary>
        private long? _lastCashHandId;
        private long? _lastTourneyHandId;

        public PT4Service()
        {
        }

        public PT4Service(string databaseName, ServerConnection sc)
        {
            DatabaseName = databaseName;
            ServerConnection = sc;
        }

        /// <summary>
        /// The first call returns the hands played within the auto import's fresh period; each
        /// later call returns the hands stored since the previous one.
        /// </summary>
        public IEnumerable<string> GetNewHands()
        {
            if (_lastCashHandId == null || _lastTourneyHandId == null)
            {
                _lastCashHandId = GetMaxHandId("cash_hand_histories");
                _lastTourneyHandId = GetMaxHandId("tourney_hand_histories");
                return GetAllHands(DateTime.Now.AddMinutes(-ConfigAutoImport.I.FreshHandsPeriodMin));
            }

            return GetCashHandsAfter(_lastCashHandId.Value).Concat(GetTourneyHandsAfter(_lastTourneyHandId.Value));
        }

        private long GetMaxHandId(string table)
        {
            return SideTrackersHelper.Query(ServerConnection, DatabaseName,
                $"SELECT COALESCE(MAX(id_hand), 0) FROM {table}", dr => Convert.ToInt64(dr[0])).FirstOrDefault();
        }

        private IEnumerable<string> GetCashHandsAfter(long handId)
        {
            foreach (var row in GetHandsAfter("cash_hand_histories", handId))
            {
                _lastCashHandId = Math.Max(_lastCashHandId ?? 0, row.Key);
                yield return row.Value;
            }
        }

        private IEnumerable<string> GetTourneyHandsAfter(long handId)
        {
            foreach (var row in GetHandsAfter("tourney_hand_histories", handId))
            {
                _lastTourneyHandId = Math.Max(_lastTourneyHandId ?? 0, row.Key);
                yield return row.Value;
            }
        }

        private IEnumerable<KeyValuePair<long, string>> GetHandsAfter(string table, long handId)
        {
            return SideTrackersHelper.Query(ServerConnection, DatabaseName,
                $"SELECT id_hand, history FROM {table} WHERE id_hand > @p0 ORDER BY id_hand",
                dr => new KeyValuePair<long, string>(Convert.ToInt64(dr[0]), dr[1].ToString()), handId);
        }

        public IEnumerable<string> GetAllHands()
        {
            return SideTrackersHelper.Query(ServerConnection, DatabaseName,
                    "SELECT history FROM cash_hand_histories ORDER BY id_hand", dr => dr[0].ToString())
                .Concat(SideTrackersHelper.Query(ServerConnection, DatabaseName,
                    "SELECT history FROM tourney_hand_histories ORDER BY id_hand", dr => dr[0].ToString()));
        }

        public IEnumerable<string> GetAllHands(DateTime minDatePlayed)
        {
            return SideTrackersHelper.Query(ServerConnection, DatabaseName,
                    @"SELECT h.history FROM cash_hand_histories h
                      JOIN cash_hand_summary s ON s.id_hand = h.id_hand
                      WHERE s.date_played >= @p0 ORDER BY h.id_hand", dr => dr[0].ToString(), minDatePlayed)
                .Concat(SideTrackersHelper.Query(ServerConnection, DatabaseName,
                    @"SELECT h.history FROM tourney_hand_histories h
                      JOIN tourney_hand_summary s ON s.id_hand = h.id_hand
                      WHERE s.date_played >= @p0 ORDER BY h.id_hand", dr => dr[0].ToString(), minDatePlayed));
        }

        public bool VerifyDatabaseType(NpgsqlConnection conn)
        {
            // Uses the caller's open connection when given; otherwise opens one of its own.
            if (conn != null)
                return PgDatabaseHelper.TablesExists("cash_hand_histories", "tourney_hand_histories", conn);

            using (conn = ServerConnection.Open(DatabaseName))
                return PgDatabaseHelper.TablesExists("cash_hand_histories", "tourney_hand_histories", conn);
        }
    }
}
