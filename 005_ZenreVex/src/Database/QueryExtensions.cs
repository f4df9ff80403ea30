/*
 * Provides static query helpers over Npgsql. Two wrappers forward to Common.QueryExtensions, and
 * two string extensions run the string as SQL and stream each row as a hand object. The streaming
 * methods are iterators, so the connection opens only when enumeration starts and stays open until
 * enumeration ends or the enumerator is disposed. Each row is read as an integer in column 0, a
 * room code in column 1 and text in column 2.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Import.Entities;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    public static class QueryExtensions
    {
        /// <summary>
        /// Plain static form of Common.QueryExtensions.ExecuteNonQuery, for callers that name this
        /// class; runs on a connection from ConnectionProvider.
        /// </summary>
        public static int ExecuteNonQuery(string query)
        {
            // The null is cast so that the compiler picks the overload taking an NpgsqlConnection.
            return global::Common.QueryExtensions.ExecuteNonQuery(query, (NpgsqlConnection)null);
        }

        /// <summary>
        /// Plain static form of Common.QueryExtensions.ExecuteQuery; lazy in the same way.
        /// </summary>
        public static IEnumerable<T> ExecuteQuery<T>(string query, Func<NpgsqlDataReader, T> read)
        {
            return global::Common.QueryExtensions.ExecuteQuery(query, read);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Hand> ExecuteGetHands(this string q)
        {
            using (var co = ConnectionProvider.GetOpened())
            {
                var cmd = new NpgsqlCommand(q, co);
                using (var dro = new CancelableDataReaderProxy(cmd.ExecuteReader(), cmd))
                {
                    while (dro.Dr.Read())
                    {
                        Hand x = null;
                        try
                        {
                            // A row that fails to convert or parse is dropped silently and reading
                            // continues with the next row.
                            x = Hand.FromDatabaseHh(dro.Dr[0].ToInt(), (Poker.Rooms)dro.Dr[1].ToInt(), dro.Dr[2].ToString());
                        }
                        catch (Exception) { }
                        if (x != null)
                            yield return x;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<HandHistoryFromDb> ExecuteHandHistoriesFromDb(this string q)
        {
            using (var co = ConnectionProvider.GetOpened())
            {
                var cmd = new NpgsqlCommand(q, co);
                using (var dro = new CancelableDataReaderProxy(cmd.ExecuteReader(), cmd))
                {
                    while (dro.Dr.Read())
                    {
                        HandHistoryFromDb x = null;
                        try
                        {
                            // The string cast throws on a DBNull text column; the exception is
                            // caught below and that row is skipped.
                            x = new HandHistoryFromDb((string)dro.Dr[2], dro.Dr[0].ToInt(), (Poker.Rooms)dro.Dr[1].ToInt());
                        }
                        catch (Exception ex)
                        {
                            // Unlike ExecuteGetHands, a failed row is logged as a warning before
                            // it is skipped.
                            LogSessions.Database.LogExceptionUnique("in ExecuteHandHistoriesFromDb", ex, null, Level.Warning);
                        }
                        if (x != null)
                            yield return x;
                    }
                }
            }
        }
    }
}
