using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.Config;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads hand histories from a Holdem Manager 2 database. The raw text of each hand is in
    /// handhistories.handhistory, keyed by handhistory_id and dated by handtimestamp; such a
    /// database is told by its handhistories and players tables.
    /// </summary>
    public class HM2Service : ISideTrackerService
    {
        public string DatabaseName { get; set; }

        public ServerConnection ServerConnection { get; set; }

        /// <summary>
        /// Highest hand id already handed out by GetNewHands; null before the first call.
        /// </summary>
        private long? _lastHandId;

        public HM2Service()
        {
        }

        public HM2Service(string databaseName, ServerConnection sc)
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
            if (_lastHandId == null)
            {
                _lastHandId = SideTrackersHelper.Query(ServerConnection, DatabaseName,
                    "SELECT COALESCE(MAX(handhistory_id), 0) FROM handhistories", dr => Convert.ToInt64(dr[0])).FirstOrDefault();
                return GetAllHands(DateTime.Now.AddMinutes(-ConfigAutoImport.I.FreshHandsPeriodMin));
            }

            return GetHandsAfter(_lastHandId.Value);
        }

        private IEnumerable<string> GetHandsAfter(long handId)
        {
            foreach (var row in SideTrackersHelper.Query(ServerConnection, DatabaseName,
                "SELECT handhistory_id, handhistory FROM handhistories WHERE handhistory_id > @p0 ORDER BY handhistory_id",
                dr => new KeyValuePair<long, string>(Convert.ToInt64(dr[0]), dr[1].ToString()), handId))
            {
                _lastHandId = Math.Max(_lastHandId ?? 0, row.Key);
                yield return row.Value;
            }
        }

        public IEnumerable<string> GetAllHands()
        {
            return SideTrackersHelper.Query(ServerConnection, DatabaseName,
                "SELECT handhistory FROM handhistories ORDER BY handhistory_id", dr => dr[0].ToString());
        }

        public IEnumerable<string> GetAllHands(DateTime minDatePlayed)
        {
            return SideTrackersHelper.Query(ServerConnection, DatabaseName,
                "SELECT handhistory FROM handhistories WHERE handtimestamp >= @p0 ORDER BY handhistory_id", dr => dr[0].ToString(), minDatePlayed);
        }

        public bool VerifyDatabaseType(NpgsqlConnection conn)
        {
            // Uses the caller's open connection when given; otherwise opens one of its own.
            if (conn != null)
                return PgDatabaseHelper.TablesExists("handhistories", "players", conn);

            using (conn = ServerConnection.Open(DatabaseName))
                return PgDatabaseHelper.TablesExists("handhistories", "players", conn);
        }
    }
}
