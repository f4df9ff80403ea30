using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.Config;

namespace ZenreVex.Database
{
    /// <summary>
    /// Common part of the services that read hand histories from another tracker's database. The
    /// hands are read from the tables listed in Tables, one after another in that order; the
    /// database type is told by IsDatabaseType.
    /// </summary>
    public abstract class SideTrackerServiceBase : ISideTrackerService
    {
        /// <summary>
        /// One table of hands: the raw text of each hand is in textColumn, keyed by idColumn and
        /// dated by dateColumn, which dateJoin (if any) joins in from another table.
        /// </summary>
        protected sealed class HandTable
        {
            public readonly string MaxIdSql, AfterIdSql, AllSql, SinceDateSql;

            public HandTable(string table, string idColumn, string textColumn, string dateColumn, string dateJoin = "")
            {
                MaxIdSql = $"SELECT COALESCE(MAX({idColumn}), 0) FROM {table}";
                AfterIdSql = $"SELECT {idColumn}, {textColumn} FROM {table} WHERE {idColumn} > @p0 ORDER BY {idColumn}";
                AllSql = $"SELECT {textColumn} FROM {table} ORDER BY {idColumn}";
                SinceDateSql = $"SELECT {textColumn} FROM {table}{dateJoin} WHERE {dateColumn} >= @p0 ORDER BY {idColumn}";
            }
        }

        public string DatabaseName { get; set; }

        public ServerConnection ServerConnection { get; set; }

        /// <summary>
        /// Highest hand id of each table already handed out by GetNewHands; null before the first call.
        /// </summary>
        private long[] _lastHandIds;

        protected SideTrackerServiceBase()
        {
        }

        protected SideTrackerServiceBase(string databaseName, ServerConnection sc)
        {
            DatabaseName = databaseName;
            ServerConnection = sc;
        }

        protected abstract HandTable[] Tables { get; }

        /// <summary>
        /// Tells whether the open connection points to a database of this tracker type.
        /// </summary>
        protected abstract bool IsDatabaseType(NpgsqlConnection conn);

        /// <summary>
        /// The first call returns the hands played within the auto import's fresh period; each
        /// later call returns the hands stored since the previous one.
        /// </summary>
        public IEnumerable<string> GetNewHands()
        {
            if (_lastHandIds == null)
            {
                _lastHandIds = Tables.Select(t => SideTrackersHelper.Query(ServerConnection, DatabaseName,
                    t.MaxIdSql, dr => Convert.ToInt64(dr[0])).FirstOrDefault()).ToArray();
                return GetAllHands(DateTime.Now.AddMinutes(-ConfigAutoImport.I.FreshHandsPeriodMin));
            }

            return ReadTables((t, i) => GetHandsAfter(i, _lastHandIds[i]));
        }

        /// <summary>
        /// The queries are made (not yet run) at once, one per table, and their hands concatenated.
        /// </summary>
        private IEnumerable<string> ReadTables(Func<HandTable, int, IEnumerable<string>> read)
        {
            return Tables.Select(read).ToList().SelectMany(hands => hands);
        }

        private IEnumerable<string> GetHandsAfter(int table, long handId)
        {
            foreach (var row in SideTrackersHelper.Query(ServerConnection, DatabaseName, Tables[table].AfterIdSql,
                dr => new KeyValuePair<long, string>(Convert.ToInt64(dr[0]), dr[1].ToString()), handId))
            {
                _lastHandIds[table] = Math.Max(_lastHandIds[table], row.Key);
                yield return row.Value;
            }
        }

        public IEnumerable<string> GetAllHands()
        {
            return ReadTables((t, i) => SideTrackersHelper.Query(ServerConnection, DatabaseName,
                t.AllSql, dr => dr[0].ToString()));
        }

        public IEnumerable<string> GetAllHands(DateTime minDatePlayed)
        {
            return ReadTables((t, i) => SideTrackersHelper.Query(ServerConnection, DatabaseName,
                t.SinceDateSql, dr => dr[0].ToString(), minDatePlayed));
        }

        public bool VerifyDatabaseType(NpgsqlConnection conn)
        {
            // Uses the caller's open connection when given; otherwise opens one of its own.
            if (conn != null)
                return IsDatabaseType(conn);

            using (conn = ServerConnection.Open(DatabaseName))
                return IsDatabaseType(conn);
        }
    }
}
