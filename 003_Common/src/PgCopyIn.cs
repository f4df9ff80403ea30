using System;
using Npgsql;
using System.Runtime.CompilerServices;

namespace Common
{
    public abstract class PgCopyIn<T> : IDisposable
    {
        private readonly ServerConnection _getConnectionString;
        private readonly string _db;
        private readonly string _command;
        private NpgsqlConnection _connection;
        private NpgsqlBinaryImporter _writer;
        bool _opened = false;
        bool _cancel = false;
        private int _n = 0;

        /// <summary>
        /// command is the COPY ... FROM STDIN (FORMAT BINARY) statement run on database db of the
        /// server; nothing connects before the first Write.
        /// </summary>
        protected PgCopyIn(ServerConnection serverConnection, string db, string command)
        {
            _getConnectionString = serverConnection;
            _db = db;
            _command = command;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOpen()
        {
            // The database name is appended as its own key, so the server connection string is
            // expected to end with a separator.
            _connection = new NpgsqlConnection(_getConnectionString + "Database=" + _db + ";");
            _connection.Open();
            _writer = _connection.BeginBinaryImport(_command);
            _opened = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(T obj)
        {
            // After Dispose further writes are ignored instead of reopening the connection.
            if (_cancel)
            {
                return;
            }

            // The connection and import are opened lazily on the first row, so a writer that never
            // receives a row never connects.
            if (!_opened)
            {
                OnOpen();
            }

            try
            {
                _writer.StartRow();

                WriteIntoStream(obj, _writer);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (Exception ex)
            {
                try
                {
                    // Cancelling discards all rows sent so far in this copy before the original
                    // error is rethrown. Npgsql 4 cancels an import that is disposed before
                    // Complete; _cancel keeps Dispose from completing it afterwards.
                    _cancel = true;
                    _writer.Dispose();
                }
                catch (ObjectDisposedException)
                {
                }
                catch (Exception ex1)
                {
                    // A cancel error mentioning "Undo copy" is treated as the expected result of
                    // cancelling; any other cancel failure replaces the original error with one
                    // carrying both.
                    if (!ex1.ToString().Contains("Undo copy"))
                    {
                        throw new Exception("Failed to cancel copy: " + ex1 + " upon failure: " + ex);
                    }
                }
                throw;
            }
        }

        protected abstract void WriteIntoStream(T obj, NpgsqlBinaryImporter writer);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            var cancelledAfterError = _cancel;
            _cancel = true;

            // Npgsql 4 writes the rows only on Complete; Close without it would cancel the copy.
            if (!cancelledAfterError)
                _writer?.Complete();

            // Close commits the copied rows; it runs before the connection is closed because the
            // import needs the open connection.
            _writer?.Close();
            _writer?.Dispose();

            _connection?.Close();
            _connection?.Dispose();
        }
    }
}
