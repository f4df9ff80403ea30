using System;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Writes light-parsed hands into handhistory with one COPY. The import number written tells
    /// whether the hands count as built: the current number marks them built, another one leaves
    /// them for Build Stats. The stored hand count grows by the hands written.
    /// </summary>
    public class SaveHandLightServiceCopyIn : PgCopyIn<HandLightParseResult>, ISaveHandLightService, IDisposable
    {
        private readonly int _lastImportNmb;
        private int _written;

        public SaveHandLightServiceCopyIn(int lastImportNmb)
            : base(ConnectionProvider.IConnectionProvider.ServerConnection, ConnectionProvider.IConnectionProvider.DatabaseName,
                "COPY handhistory (date_played, room_id, gamenumber, hh, last_import_nmb) FROM STDIN (FORMAT BINARY)")
        {
            _lastImportNmb = lastImportNmb;
        }

        protected override void WriteIntoStream(HandLightParseResult hand, NpgsqlBinaryImporter writer)
        {
            if (hand.DatePlayed.HasValue)
                writer.Write(hand.DatePlayed.Value, NpgsqlDbType.Timestamp);
            else
                writer.WriteNull();
            writer.Write((short)hand.Room, NpgsqlDbType.Smallint);
            writer.Write(hand.GameNumber, NpgsqlDbType.Bigint);
            writer.Write(hand.HH.ToString(), NpgsqlDbType.Text);
            writer.Write(_lastImportNmb, NpgsqlDbType.Integer);
            _written++;
        }

        public void AddHandToCache(HandLightParseResult hand)
        {
            Write(hand);
        }

        /// <summary>
        /// The rows are sent as they are written; they are committed when the writer is disposed.
        /// </summary>
        public void FlushCache()
        {
        }

        public new void Dispose()
        {
            base.Dispose();
            if (_written > 0)
                UnbuiltHandsProvider.IncrementHhCount(_written);
            _written = 0;
        }
    }
}
