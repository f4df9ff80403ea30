using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Lets the user choose a server and a database of the allowed types; null when canceled.
    /// </summary>
    public interface IDatabaseDialogService
    {
        DatabaseDialogResult ShowDialog(ServerConnection initialServerConnection, DatabaseTypes allowedDatabaseTypes, string initialDatabase, bool isStartupDialog = false, bool allowCreateDatabse = true, IDatabaseFilter iDatabaseFilter = null);
    }
}
