/*
 * Wraps PostgreSQL administration and data tasks as static calls: checking that databases, tables
 * and columns exist, adding columns, truncating tables, restarting sequences, reading server
 * settings, and storing protobuf payloads as large objects. Catalog and DDL work builds SQL text
 * and runs it through string extension helpers, against either a ServerConnection or a connection
 * opened for a named database. Large-object methods take their own connection from
 * ConnectionProvider and do all their work inside one transaction they commit. ReplacePgChars
 * caches the server's standard_conforming_strings setting on first use.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Gurock.SmartInspect;
using Npgsql;

namespace Common
{
    public static class PgDatabaseHelper
    {
        /// <summary>
        /// Null until ReplacePgChars first runs. After that it holds the server's answer for the
        /// life of the process, so a later change to the setting is not seen.
        /// </summary>
        static bool? standard_conforming_strings;

        /// <summary>
        /// Builds an escape-string literal (E'...'), so backslashes must be doubled whatever
        /// standard_conforming_strings says. Single quotes are doubled too. A null value becomes
        /// the empty literal.
        /// </summary>
        static string QuoteLiteral(string value)
        {
            if (value == null)
                return "''";

            // Example: O'a\b becomes E'O''a\\b'.
            return "E'" + value.Replace(@"\", @"\\").Replace("'", "''") + "'";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDatabaseSizeString(ServerConnection sc, string dbName)
        {
            return string.Format("SELECT pg_size_pretty(pg_database_size({0}))", QuoteLiteral(dbName)).ExecuteString(sc.Open());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetVersion()
        {
            return "SELECT version()".ExecuteSingleValue(value => value.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DropDatabase(ServerConnection sc, string dbName)
        {
            try
            {
                using (var conn = sc.Open())
                using (var cmd = new NpgsqlCommand(string.Format("drop database if exists \"{0}\"", (dbName ?? string.Empty).Replace("\"", "\"\"")), conn))
                    cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so whenever the method returns, the result
                // is true.
                Logger.Main.LogException("in DropDatabase \"" + dbName + "\"", ex);
                throw;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<string> GetAllDatabases(ServerConnection sc)
        {
            // Drops template databases and the default postgres database. The Where filter runs as
            // the caller enumerates the result.
            return "SELECT datname FROM pg_database".ExecuteQuery(dr => dr[0].ToString(), sc.Open())
                .Where(x => !x.StartsWith("template") && x != "postgres");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DatabaseExists(string databaseName, ServerConnection sc)
        {
            // The query yields a row only when the name matches, so a missing database leaves the
            // value something other than "1".
            var value =
                string.Format("SELECT '1' FROM pg_database WHERE pg_database.datname = {0}", QuoteLiteral(databaseName))
                    .ExecuteSingleValue<string>(null, sc.Open());

            return value == "1";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearTable(string tableName, string databaseName = null, ServerConnection sc = null)
        {
            var tables = new List<string> { tableName };
            ClearTables(tables, databaseName, sc);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AddColumnIfNotExists(string tableName, string columnName, string type, string databaseName = null, ServerConnection sc = null)
        {
            return AddColumnIfNotExists(tableName, columnName, type, GetConnectionOpened(databaseName, sc));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AddColumnIfNotExists(string tableName, string columnName, string type, NpgsqlConnection conn)
        {
            // The column is added only when ColumnExists finds no match. The return value says
            // whether an ALTER was issued. Table, column and type are put into the SQL as given,
            // not quoted.
            var exists = ColumnExists(tableName, columnName, conn);
            if (!exists)
            {
                string.Format("ALTER TABLE {0} ADD COLUMN {1} {2}", tableName, columnName, type).ExecuteNonQuery(conn);
                return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ColumnExists(string tableName, string columnName, string databaseName = null, ServerConnection sc = null)
        {
            return ColumnExists(tableName, columnName, GetConnectionOpened(databaseName, sc));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ColumnExists(string tableName, string columnName, NpgsqlConnection conn)
        {
            // The query filters only on table and column name, so a match in any schema counts.
            var exists =
                string.Format("SELECT '1' FROM  information_schema.columns WHERE table_name={0} and column_name={1}",
                    QuoteLiteral(tableName), QuoteLiteral(columnName)).ExecuteSingleValue<bool>(x => (string)x == "1", conn);
            return exists;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TableExists(string tableName, string databaseName = null, ServerConnection sc = null)
        {
            return TableExists(tableName, GetConnectionOpened(databaseName, sc));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TableExists(string tableName, NpgsqlConnection conn)
        {
            var exists =
                string.Format("Select '1' FROM information_schema.tables where table_name = {0}", QuoteLiteral(tableName))
                    .ExecuteSingleValue<bool>(x => (string)x == "1", conn);
            return exists;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TablesExists(string tableName1, string tableName2, NpgsqlConnection conn)
        {
            // Loads every table name visible in information_schema and checks both names. The
            // comparison is exact and case-sensitive.
            var tableNames = "SELECT table_name FROM information_schema.tables".ExecuteQuery(dr => dr[0].ToString(), conn).ToList();
            return tableNames.Contains(tableName1) && tableNames.Contains(tableName2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearAllTables(string databaseName = null, ServerConnection sc = null)
        {
            // Only tables in the public schema are listed. The list comes from one connection, and
            // ClearTables opens another to truncate them.
            var tables = "SELECT table_name FROM information_schema.tables WHERE table_schema = 'public'".ExecuteQuery(
                dr => dr[0].ToString(), GetConnectionOpened(databaseName, sc)).ToList();
            ClearTables(tables, databaseName, sc);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearTables(List<string> tableNames, string databaseName = null, ServerConnection sc = null)
        {
            var value = new StringBuilder();
            // Builds one batch of statements, one TRUNCATE per table. RESTART IDENTITY also resets
            // sequences owned by the table's columns. An empty list gives empty command text.
            foreach (var tableName in tableNames)
                value.Append(string.Format("TRUNCATE TABLE {0} RESTART IDENTITY;\n", tableName));
            value.ToString().ExecuteNonQuery(GetConnectionOpened(databaseName, sc));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NpgsqlConnection GetConnectionOpened(string databaseName = null, ServerConnection sc = null)
        {
            // A missing database name or ServerConnection yields null, and that null is what
            // callers pass on to the query helper.
            if (databaseName == null || sc == null)
                return null;

            // Appends "Database=" straight onto sc.ToString(), so that text must end where a new
            // connection-string key can start.
            return new NpgsqlConnection(sc.ToString() + "Database=" + databaseName).GetOpened();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RestartSequence(string sequenceName, string databaseName = null, ServerConnection sc = null)
        {
            // RESTART with no value resets the sequence to its start value. The name is inserted
            // unquoted.
            string.Format("ALTER SEQUENCE {0} RESTART", sequenceName).ExecuteNonQuery(GetConnectionOpened(databaseName, sc));

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uint SerializeLargeObect<T>(T obj, uint oid = 0)
        {
            using (var ms = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(ms, obj);
                // Rewinds after serializing so that WriteLargeObject reads from the first byte.
                ms.Position = 0;
                return WriteLargeObject(ms, oid);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uint WriteLargeObject(Stream stream, uint noid = 0)
        {
            // PostgreSQL large-object calls must run inside a transaction. The commit at the end
            // is what makes the write permanent.
            using (var conn = ConnectionProvider.GetOpened())
            using (var transaction = conn.BeginTransaction())
            {
                var lbm = new NpgsqlLargeObjectManager(conn);

                // An oid of 0 means create a new object. The oid actually used is returned, so the
                // caller can keep it.
                if (noid == 0)
                    noid = lbm.Create();

                var lbStream = lbm.OpenReadWrite(noid);
                var size = 4096;
                var buf = new byte[size];
                var read = 0;
                // Copies the rest of the source stream from its current position in 4096-byte
                // chunks until Read returns 0.
                while ((read = stream.Read(buf, 0, size)) > 0)
                    lbStream.Write(buf, 0, read);
                lbStream.Close();
                transaction.Commit();
                return noid;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T DeserializeLargeObject<T>(uint oid)
        {
            using (var ms = new MemoryStream())
            {
                // ReadLargeObject appends at the stream's position, so the stream is rewound
                // before protobuf reads it.
                ReadLargeObject(oid, ms);
                ms.Position = 0;
                return ProtoBuf.Serializer.Deserialize<T>(ms);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MemoryStream ReadLargeObject(uint noid, MemoryStream ms)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var transaction = conn.BeginTransaction())
            {
                var lbm = new NpgsqlLargeObjectManager(conn);
                var lbStream = lbm.OpenRead(noid);
                var size = 4096;
                var buf = new byte[size];

                var read = 0;
                // The bytes are appended to ms at its current position. The same stream is
                // returned, not rewound.
                while ((read = lbStream.Read(buf, 0, size)) > 0)
                    ms.Write(buf, 0, read);
                lbStream.Close();
                transaction.Commit();

                return ms;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteLargeObject(uint noid)
        {
            using (var conn = ConnectionProvider.GetOpened())
            using (var transaction = conn.BeginTransaction())
            {
                var lbm = new NpgsqlLargeObjectManager(conn);
                // Unlink removes the large object. The removal takes effect only when the
                // transaction below commits.
                lbm.Unlink(noid);

                transaction.Commit();
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsStandardConformingStringsOn()
        {
            return GetBoolSetting("standard_conforming_strings");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetBoolSetting(string settingName)
        {
            // True only for the exact text "on". Any other value, such as "off", gives false.
            return GetSetting(settingName) == "on";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSetting(string settingName)
        {
            // The setting name is inserted into the SHOW command unquoted.
            return string.Format("SHOW {0}", settingName).ExecuteString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplacePgChars(this string str)
        {
            // The first call runs SHOW on the server. Later calls reuse the cached answer.
            if (standard_conforming_strings == null)
                standard_conforming_strings = IsStandardConformingStringsOn();

            // When the setting is on, a backslash in a plain '...' literal is literal, so only
            // single quotes are doubled. When it is off, backslashes are doubled too. Example:
            // a\'b becomes a\''b when on and a\\''b when off.
            if (standard_conforming_strings != null && standard_conforming_strings.Value)
                return str.Replace("'", @"''");

            return str.Replace("'", @"''").Replace(@"\",@"\\");
        }
    }
}
