/*
 * Accepts a server and database for import only when the pair differs from the configured own
 * database (server or name) and the database verifies as one of all known database types.
 */
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Database
{
    public class DatabaseFilterImport : IDatabaseFilter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HitsFilter(ServerConnection sc, string databaseName)
        {
            return (!sc.Equals(ConfigDbServer.I.ServerConnection) || databaseName != ConfigDbServer.I.DatabaseName)
                   && DatabaseTypesHelper.VerifyAnyOfType(sc, databaseName, DatabaseTypesExtensions.AllDatabaseTypes);
        }
    }
}
