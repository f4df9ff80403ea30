using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.Config;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads hand histories from another database of this program: the text in handhistory.hh,
    /// keyed by hh_id and dated by date_played.
    /// </summary>
    public class TELVAREL3Service : ISideTrackerService
    {
        public string DatabaseName { get; set; }

        public ServerConnection ServerConnection { get; set; }

        /// <summary>
        /// Highest hand id already handed out by GetNewHands; null before the first call.
        /// </summary>
        private long? _lastHandId;

        public TELVAREL3Service()
        {
        }

        public TELVAREL3Service(string databaseName, ServerConnection sc)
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
                    "SELECT COALESCE(MAX(hh_id), 0) FROM handhistory", dr => Convert.ToInt64(dr[0])).FirstOrDefault();
                return GetAllHands(DateTime.Now.AddMinutes(-ConfigAutoImport.I.FreshHandsPeriodMin));
            }

            return GetHandsAfter(_lastHandId.Value);
        }

        private IEnumerable<string> GetHandsAfter(long handId)
        {
            foreach (var row in SideTrackersHelper.Query(ServerConnection, DatabaseName,
                "SELECT hh_id, hh FROM handhistory WHERE hh_id > @p0 ORDER BY hh_id",
                dr => new KeyValuePair<long, string>(Convert.ToInt64(dr[0]), dr[1].ToString()), handId))
            {
                _lastHandId = Math.Max(_lastHandId ?? 0, row.Key);
                yield return row.Value;
            }
        }

        public IEnumerable<string> GetAllHands()
        {
            return SideTrackersHelper.Query(ServerConnection, DatabaseName,
                "SELECT hh FROM handhistory ORDER BY hh_id", dr => dr[0].ToString());
        }

        public IEnumerable<string> GetAllHands(DateTime minDatePlayed)
        {
            return SideTrackersHelper.Query(ServerConnection, DatabaseName,
                "SELECT hh FROM handhistory WHERE date_played >= @p0 ORDER BY hh_id", dr => dr[0].ToString(), minDatePlayed);
        }

        public bool VerifyDatabaseType(NpgsqlConnection conn)
        {
            // Uses the caller's open connection when given; otherwise opens one of its own.
            if (conn != null)
                return DatabaseService.IsCalsaLia3Database(conn);

            using (conn = ServerConnection.Open(DatabaseName))
                return DatabaseService.IsCalsaLia3Database(conn);
        }
    }
}
