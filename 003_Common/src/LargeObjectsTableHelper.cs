using System;
using System.Collections.Generic;
using Npgsql;
using NpgsqlTypes;

namespace Common
{
    /// <summary>
    /// Keeps, per text key, the oid of the PostgreSQL large object that holds that key's data, in
    /// the table large_objects of the current database. The table is created on first use. A key
    /// with no row reads as oid 0, meaning no large object yet.
    /// </summary>
    public static class LargeObjectsTableHelper
    {
        private static void CreateTableIfNotExists(NpgsqlConnection conn)
        {
            using (var cmd = new NpgsqlCommand("CREATE TABLE IF NOT EXISTS large_objects (key text PRIMARY KEY, object_oid oid NOT NULL)", conn))
                cmd.ExecuteNonQuery();
        }

        public static uint GetOid(string key)
        {
            using (var conn = ConnectionProvider.GetOpened())
            {
                CreateTableIfNotExists(conn);
                using (var cmd = new NpgsqlCommand("SELECT object_oid FROM large_objects WHERE key = @key", conn))
                {
                    cmd.Parameters.AddWithValue("key", NpgsqlDbType.Text, key);
                    var value = cmd.ExecuteScalar();
                    return value == null || value is DBNull ? 0 : Convert.ToUInt32(value);
                }
            }
        }

        /// <summary>
        /// Stores oid under key, replacing any earlier value; 0 marks the key as having no large
        /// object.
        /// </summary>
        public static void SetOid(string key, uint oid)
        {
            using (var conn = ConnectionProvider.GetOpened())
            {
                CreateTableIfNotExists(conn);
                using (var update = new NpgsqlCommand("UPDATE large_objects SET object_oid = @oid WHERE key = @key", conn))
                {
                    update.Parameters.AddWithValue("key", NpgsqlDbType.Text, key);
                    update.Parameters.AddWithValue("oid", NpgsqlDbType.Oid, oid);
                    if (update.ExecuteNonQuery() > 0)
                        return;
                }
                using (var insert = new NpgsqlCommand("INSERT INTO large_objects (key, object_oid) VALUES (@key, @oid)", conn))
                {
                    insert.Parameters.AddWithValue("key", NpgsqlDbType.Text, key);
                    insert.Parameters.AddWithValue("oid", NpgsqlDbType.Oid, oid);
                    insert.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Deletes every large object listed in the table and then every row, so each key reads as
        /// 0 again.
        /// </summary>
        public static void ClearObjects()
        {
            var oids = new List<uint>();
            using (var conn = ConnectionProvider.GetOpened())
            {
                CreateTableIfNotExists(conn);
                using (var cmd = new NpgsqlCommand("SELECT object_oid FROM large_objects WHERE object_oid <> 0", conn))
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        oids.Add(Convert.ToUInt32(reader[0]));
                }
            }

            foreach (var oid in oids)
                PgDatabaseHelper.DeleteLargeObject(oid);

            using (var conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("DELETE FROM large_objects", conn))
                cmd.ExecuteNonQuery();
        }
    }
}
