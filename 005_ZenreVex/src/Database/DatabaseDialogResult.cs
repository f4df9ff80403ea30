/*
 * Carries the server connection, database name and database type chosen in a database dialog.
 */
using Common;

namespace ZenreVex.Database
{
    public class DatabaseDialogResult
    {
        public ServerConnection ServerConnection;
        public string DatabaseName;
        public DatabaseTypes DatabaseType;
    }
}
