/*
 * Streams Hand objects from a PostgreSQL query, one row at a time, through Npgsql. The query text
 * comes from a delegate called on the first MoveNext. The connection, command and reader are then
 * created lazily by their properties, each getter building on the previous one. Each row's first
 * three columns become an int, a Rooms value and text for Hand.FromDatabaseHh. Dispose, which
 * Reset also calls, releases all three, so the next MoveNext executes the query again.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Npgsql;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.CompilerServices;
#pragma warning disable 168

namespace ZenreVex.Database
{
    public class HandsFromDatabaseEnumerator : IEnumerator<Hand>
    {
        private readonly Func<string> getQuery;
        private Hand hand;

        private string query;

        private NpgsqlConnection connection;
        private NpgsqlCommand command;
        private NpgsqlDataReader dataReader;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandsFromDatabaseEnumerator(Func<string> getQuery)
        {
            this.getQuery = getQuery;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            dataReader?.Dispose();
            command?.Dispose();

            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
            }

            dataReader = null;
            command = null;
            connection = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext()
        {
            // Dispose leaves query set, so a reset enumerator reuses the same text without calling
            // the delegate again.
            if (query == null)
            {
                query = getQuery();
            }

            bool res = false;

            while (!res)
            {
                // The first access opens the connection and executes the query.
                if (!DataReader.Read())
                {
                    return false;
                }

                try
                {
                    hand = Hand.FromDatabaseHh(DataReader[0].ToInt(), (Rooms) DataReader[1].ToInt(), DataReader[2].ToString());
                    res = true;
                }
                catch (Exception ex)
                {
                    // A row that fails to convert is logged and skipped, so MoveNext returns false
                    // only once the reader runs out of rows.
                    LogSessions.Database.LogExceptionUnique("In HandsFromDatabaseEnumerator.MoveNext", ex);
                }
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            Dispose();
        }

        public Hand Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return hand; }
        }

        object IEnumerator.Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Current; }
        }

        public string Query
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return query;
            }
        }

        public NpgsqlConnection Connection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return connection ?? (connection = ConnectionProvider.GetOpened());
            }
        }

        public NpgsqlCommand Command
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return command ?? (command = new NpgsqlCommand(Query, Connection));
            }
        }

        public NpgsqlDataReader DataReader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return dataReader ?? (dataReader = Command.ExecuteReader());
            }
        }
    }
}
