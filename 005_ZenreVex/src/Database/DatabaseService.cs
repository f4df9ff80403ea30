using System;
using System.Collections.Generic;
using System.Globalization;
using Common;
using Npgsql;
using ZenreVex.Common;
using ZenreVex.Database.Queries;
using ZenreVex.Import.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Creates, checks and upgrades the program's own database and reads its counters from the
    /// key_value table. Methods without a server connection work through ConnectionProvider.
    /// </summary>
    public static class DatabaseService
    {
        public const string ImportNumberKey = "import_nmb";
        public const string HhCountKey = "hh_count";
        public const string BuiltHandsCountKey = "built_hands_count";
        public const string HhIdOfLastBuiltHandKey = "hh_id_of_last_built_hand";
        public const string DbVersionKey = "dbversion";
        public const string IsHandHistoryConsistentKey = "is_handhistory_consistent";
        public const string IsPlayersPdiConsistentKey = "is_players_pdi_consistent";
        public const string MinDatePlayedKey = "min_date_played";
        public const string MaxDatePlayedKey = "max_date_played";

        private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        #region Creating and checking

        /// <summary>
        /// Creates the database on the server and builds every table, function and seed value in
        /// it. The dbversion seed is written last, so a database whose build stopped half way is
        /// not IsBuilt.
        /// </summary>
        public static void CreateDatabase(ServerConnection sc, string dbName)
        {
            LogSessions.Database.LogMessage($"Creating database {dbName} on {sc.Host}:{sc.Port}");

            using (var conn = sc.Open())
                CreateDatabaseQueries.CreateDatabase(dbName).ExecuteNonQuery(conn);

            using (var conn = sc.Open(dbName))
            {
                // plpgsql is installed by default since PostgreSQL 9.0; the language is only
                // registered on servers that lack it.
                if ("SELECT 1 FROM pg_language WHERE lanname = 'plpgsql'".ExecuteString(conn) == null)
                    CreateDatabaseQueries.CreateLanguage().ExecuteNonQuery(conn);

                CreateDatabaseQueries.BuildDatabase().ExecuteNonQuery(conn);
                CreateDatabaseQueries.PostBuild().ExecuteNonQuery(conn);
            }

            LogSessions.Database.LogMessage($"Database {dbName} created");
        }

        /// <summary>
        /// Brings the database that ConnectionProvider points at up to the current layout. Each
        /// step checks what is there first, so on a current database nothing changes.
        /// </summary>
        public static void UpdateDatabase()
        {
            LogSessions.Database.EnterMethod("DatabaseService.UpdateDatabase");

            CreateDatabaseQueries.UpdateDatabase();
            UpdateDbHelper.Update();

            LogSessions.Database.LeaveMethod("DatabaseService.UpdateDatabase");
        }

        /// <summary>
        /// True when the database was built to the end: key_value exists and holds the dbversion
        /// seed.
        /// </summary>
        public static bool IsBuilt(ServerConnection sc, string dbName)
        {
            try
            {
                using (var conn = sc.Open(dbName))
                {
                    if (!PgDatabaseHelper.TableExists("key_value", conn))
                        return false;

                    return GetValue(DbVersionKey, conn) != null;
                }
            }
            catch (Exception e)
            {
                LogSessions.Database.LogException($"in DatabaseService.IsBuilt {dbName}", e);
                return false;
            }
        }

        /// <summary>
        /// Opens and closes one connection to the database. Null arguments mean the configured
        /// server and database. Any failure is logged and gives false.
        /// </summary>
        public static bool TryConnect(ServerConnection sc, string dbName)
        {
            sc = sc ?? ConfigDbServer.I.ServerConnection;
            dbName = dbName ?? ConfigDbServer.I.DatabaseName;

            try
            {
                using (sc.Open(dbName))
                    return true;
            }
            catch (Exception e)
            {
                LogSessions.Database.LogException($"Can't connect to {sc.Host}:{sc.Port}/{dbName}", e);
                return false;
            }
        }

        /// <summary>
        /// Tells whether the database is one of the program's own. Null arguments mean the
        /// configured server and database.
        /// </summary>
        public static bool VerifyDatabase(ServerConnection sc, string dbName)
        {
            sc = sc ?? ConfigDbServer.I.ServerConnection;
            dbName = dbName ?? ConfigDbServer.I.DatabaseName;

            return IsCalsaLia3Database(sc, dbName);
        }

        /// <summary>
        /// The connection-string form of IsCalsaLia3Database; false when the database can't be
        /// opened.
        /// </summary>
        public static bool IsCalsaLia3Database(ServerConnection sc, string dbName)
        {
            try
            {
                using (var conn = sc.Open(dbName))
                    return IsCalsaLia3Database(conn);
            }
            catch (Exception e)
            {
                LogSessions.Database.LogException($"in DatabaseService.VerifyDatabase {dbName}", e);
                return false;
            }
        }

        /// <summary>
        /// The program's database has the hand history, player statistics and key_value tables;
        /// a key_value_int table marks the older TELVAREL2 layout instead.
        /// </summary>
        public static bool IsCalsaLia3Database(NpgsqlConnection conn)
        {
            return PgDatabaseHelper.TablesExists("handhistory", "player_pdi", conn) &&
                   PgDatabaseHelper.TableExists("key_value", conn) &&
                   !PgDatabaseHelper.TableExists("key_value_int", conn);
        }

        #endregion

        #region key_value

        public static string GetValue(string key, NpgsqlConnection conn = null)
        {
            var ownConnection = conn == null;
            var connection = conn ?? ConnectionProvider.GetOpened();
            try
            {
                using (var cmd = new NpgsqlCommand("SELECT value FROM key_value WHERE key = @key", connection))
                {
                    cmd.Parameters.AddWithValue("key", key);
                    var value = cmd.ExecuteScalar();
                    return value == null || value is DBNull ? null : value.ToString();
                }
            }
            finally
            {
                if (ownConnection)
                    connection.Dispose();
            }
        }

        /// <summary>
        /// A missing key or a value that is not a number reads as 0.
        /// </summary>
        public static int GetIntValue(string key)
        {
            int result;
            return int.TryParse(GetValue(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// Writes the value, adding the key when the table does not have it yet.
        /// </summary>
        public static void SetValue(string key, object value)
        {
            "INSERT INTO key_value (key, value) VALUES (@key, @value) ON CONFLICT (key) DO UPDATE SET value = EXCLUDED.value"
                .ExecuteNonQuery(new NpgsqlParameter("key", key),
                    new NpgsqlParameter("value", value == null ? (object)DBNull.Value : Convert.ToString(value, CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Adds value to the number stored under key in one statement, so concurrent increments
        /// are not lost. A missing or empty value counts as 0.
        /// </summary>
        public static void IncrementValue(string key, int value)
        {
            @"INSERT INTO key_value (key, value) VALUES (@key, @value::text)
              ON CONFLICT (key) DO UPDATE SET value = (COALESCE(NULLIF(key_value.value, ''), '0')::bigint + @value)::text"
                .ExecuteNonQuery(new NpgsqlParameter("key", key), new NpgsqlParameter("value", (long)value));
        }

        public static bool IsHandHistoryConstistent
        {
            get => GetValue(IsHandHistoryConsistentKey) != "0";
            set => SetValue(IsHandHistoryConsistentKey, value ? "1" : "0");
        }

        public static bool IsPlayersPdiConsistent
        {
            get => GetValue(IsPlayersPdiConsistentKey) != "0";
            set => SetValue(IsPlayersPdiConsistentKey, value ? "1" : "0");
        }

        /// <summary>
        /// Date of the earliest stored hand; DateTime.MaxValue while no hand has a date, so any
        /// imported date is earlier.
        /// </summary>
        public static DateTime MinDatePlayed
        {
            get => GetDateValue(MinDatePlayedKey, DateTime.MaxValue);
            set => SetValue(MinDatePlayedKey, value.ToString(DateFormat, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Date of the latest stored hand; DateTime.MinValue while no hand has a date.
        /// </summary>
        public static DateTime MaxDatePlayed
        {
            get => GetDateValue(MaxDatePlayedKey, DateTime.MinValue);
            set => SetValue(MaxDatePlayedKey, value.ToString(DateFormat, CultureInfo.InvariantCulture));
        }

        private static DateTime GetDateValue(string key, DateTime emptyValue)
        {
            DateTime result;
            return DateTime.TryParseExact(GetValue(key), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : emptyValue;
        }

        #endregion

        #region Hands

        /// <summary>
        /// Number of stored hand histories, as counted in key_value.
        /// </summary>
        public static int GetHandsCount()
        {
            return GetIntValue(HhCountKey);
        }

        public static int GetBuiltHandsCount()
        {
            return GetIntValue(BuiltHandsCountKey);
        }

        public static bool IsDatabaseEmpty()
        {
            return "SELECT 1 FROM handhistory LIMIT 1".ExecuteString() == null;
        }

        public static bool DatabaseContainsHand(long gameNumber, Rooms room)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("SELECT 1 FROM handhistory WHERE room_id = @room_id AND gamenumber = @gamenumber LIMIT 1", conn))
            {
                cmd.Parameters.AddWithValue("room_id", (short)room);
                cmd.Parameters.AddWithValue("gamenumber", gameNumber);
                return cmd.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// Stored hands with a larger id, in id order. Lazy: the query runs when enumeration
        /// starts. A row that fails to parse is logged and skipped.
        /// </summary>
        public static IEnumerable<Hand> GetHandsWithIdGreaterThan(int handId)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id > @hh_id ORDER BY hh_id", conn))
            {
                cmd.Parameters.AddWithValue("hh_id", handId);
                using (var dro = new CancelableDataReaderProxy(cmd.ExecuteReader(), cmd))
                {
                    while (dro.Dr.Read())
                    {
                        Hand hand = null;
                        try
                        {
                            hand = Hand.FromDatabaseHh(dro.Dr[0].ToInt(), (Rooms)dro.Dr[1].ToInt(), dro.Dr[2].ToString());
                        }
                        catch (Exception e)
                        {
                            LogSessions.Database.LogExceptionUnique("in DatabaseService.GetHandsWithIdGreaterThan", e);
                        }

                        if (hand != null)
                            yield return hand;
                    }
                }
            }
        }

        /// <summary>
        /// Every stored hand history row as text, in id order, without parsing.
        /// </summary>
        public static IEnumerable<HandHistoryFromDb> GetAllHandHistoryRows()
        {
            return "SELECT hh_id, room_id, hh FROM handhistory ORDER BY hh_id".ExecuteHandHistoriesFromDb();
        }

        #endregion
    }
}
