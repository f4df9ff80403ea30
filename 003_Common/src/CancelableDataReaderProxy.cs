/*
 * Wraps an Npgsql reader and the command that produced it, so that disposing ends the query early.
 * If rows remain unread, the command is cancelled before the reader is closed, and any exception
 * from that is swallowed.
 */
using System;
using System.Data.Common;
using System.Runtime.CompilerServices;
using Npgsql;

namespace Common
{
    public class CancelableDataReaderProxy : IDisposable
    {
        public readonly NpgsqlDataReader Dr;
        private readonly NpgsqlCommand _cmd;

        public CancelableDataReaderProxy(NpgsqlDataReader dr, NpgsqlCommand cmd)
        {
            Dr = dr;
            _cmd = cmd;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Read is called to test for unread rows, so Dispose advances the reader by one row.
            if (Dr.Read())
            {
                try
                {
                    _cmd.Cancel();
                    _cmd.Dispose();
                    Dr.Close();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                Dr.Close();
                _cmd.Dispose();
            }
        }
    }
}
