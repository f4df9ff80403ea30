using System;
using System.Collections.Generic;
using Npgsql;

namespace Common
{
    /// <summary>
    /// Runs SQL text on a connection. When no connection is given, one is opened through
    /// ConnectionProvider and closed again afterwards; a connection passed in is used as is and
    /// left open for the caller.
    /// </summary>
    public static class QueryExtensions
    {
        /// <summary>
        /// Opens the connection and returns it.
        /// </summary>
        public static NpgsqlConnection GetOpened(this NpgsqlConnection conn)
        {
            conn.Open();
            return conn;
        }

        public static int ExecuteNonQuery(this string query, NpgsqlConnection conn = null)
        {
            var ownConnection = conn == null;
            var connection = conn ?? ConnectionProvider.GetOpened();
            try
            {
                using (var cmd = new NpgsqlCommand(query, connection))
                    return cmd.ExecuteNonQuery();
            }
            finally
            {
                if (ownConnection)
                    connection.Dispose();
            }
        }

        /// <summary>
        /// Runs the query with the given parameters on a connection from ConnectionProvider.
        /// </summary>
        public static int ExecuteNonQuery(this string query, params NpgsqlParameter[] parameters)
        {
            using (var connection = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand(query, connection))
            {
                cmd.Parameters.AddRange(parameters);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Lazily reads every row through read. The query runs when enumeration starts and the
        /// reader (and an own connection) close when it ends or is abandoned.
        /// </summary>
        public static IEnumerable<T> ExecuteQuery<T>(this string query, Func<NpgsqlDataReader, T> read, NpgsqlConnection conn = null)
        {
            var ownConnection = conn == null;
            var connection = conn ?? ConnectionProvider.GetOpened();
            try
            {
                using (var cmd = new NpgsqlCommand(query, connection))
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        yield return read(reader);
                }
            }
            finally
            {
                if (ownConnection)
                    connection.Dispose();
            }
        }

        /// <summary>
        /// The first column of the first row, passed through convert (a plain cast when convert is
        /// null); default(T) when the query returns no row. A database NULL reaches convert as
        /// null.
        /// </summary>
        public static T ExecuteSingleValue<T>(this string query, Func<object, T> convert, NpgsqlConnection conn = null)
        {
            var ownConnection = conn == null;
            var connection = conn ?? ConnectionProvider.GetOpened();
            try
            {
                using (var cmd = new NpgsqlCommand(query, connection))
                using (var reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        return default(T);

                    var value = reader.IsDBNull(0) ? null : reader.GetValue(0);
                    if (convert == null)
                        return value == null ? default(T) : (T)value;
                    return convert(value);
                }
            }
            finally
            {
                if (ownConnection)
                    connection.Dispose();
            }
        }

        /// <summary>
        /// The first value as text; null when there is no row or the value is NULL.
        /// </summary>
        public static string ExecuteString(this string query, NpgsqlConnection conn = null)
        {
            return query.ExecuteSingleValue(value => value?.ToString(), conn);
        }

        /// <summary>
        /// The first value as an int (text such as "12" is parsed); 0 when there is no row or the
        /// value is NULL.
        /// </summary>
        public static int ExecuteInt(this string query, NpgsqlConnection conn = null)
        {
            return query.ExecuteSingleValue(value => value == null ? 0 : Convert.ToInt32(value), conn);
        }
    }
}
