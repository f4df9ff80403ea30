/*
 * Returns a connection from the static provider's server connection and database name; the
 * provider must be assigned before GetOpened is called.
 */
using System.Runtime.CompilerServices;
using Npgsql;

namespace Common
{
    public class ConnectionProvider
    {
        public static IConnectionProvider IConnectionProvider;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NpgsqlConnection GetOpened()
        {
            return IConnectionProvider.ServerConnection.Open(IConnectionProvider.DatabaseName);
        }
    }
}
