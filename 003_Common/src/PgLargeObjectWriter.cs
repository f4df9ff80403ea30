/*
 * Gives streaming access to a single PostgreSQL large object that stays open across calls. Open
 * takes a connection from ConnectionProvider, begins a transaction and exposes the object as
 * Stream. The transaction stays open until Dispose closes the stream, commits and closes the
 * connection, so callers must use Stream between Open and Dispose. The writer creates a new object
 * when given oid 0 and returns the oid it used. The reader returns itself so it can be opened
 * inside a using statement.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;
using Npgsql;

namespace Common
{
    public class PgLargeObjectWriter : IDisposable
    {
        NpgsqlConnection Conn = null;
        NpgsqlTransaction Transaction = null;
        public Stream Stream;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint Open(uint noid = 0)
        {
            Conn = ConnectionProvider.GetOpened();
            Transaction = Conn.BeginTransaction();

            var lbm = new NpgsqlLargeObjectManager(Conn);

            // Zero asks for a new object. The oid returned is the one the caller must keep.
            if (noid == 0)
                noid = lbm.Create();

            Stream = lbm.OpenReadWrite(noid);
            return noid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // The stream is closed before the commit, and the commit happens before the connection
            // closes. That order is what makes the written data permanent.
            if (Stream != null)
                Stream.Close();

            if (Transaction != null)
                Transaction.Commit();

            if (Conn != null)
                Conn.Close();
        }
    }

    public class PgLargeObjectReader : IDisposable
    {
        NpgsqlConnection Conn;
        NpgsqlTransaction Transaction;
        public Stream Stream;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PgLargeObjectReader Open(uint oid)
        {
            Conn = ConnectionProvider.GetOpened();
            Transaction = Conn.BeginTransaction();

            var lbm = new NpgsqlLargeObjectManager(Conn);
            Stream = lbm.OpenRead(oid);
            // Returning this allows using (var r = new PgLargeObjectReader().Open(oid)).
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (Stream != null)
                Stream.Close();

            if (Transaction != null)
                Transaction.Commit();

            if (Conn != null)
                Conn.Close();
        }
    }
}
