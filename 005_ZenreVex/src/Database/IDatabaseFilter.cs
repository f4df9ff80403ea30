using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Decides whether a database on a server may be offered in the database dialog.
    /// </summary>
    public interface IDatabaseFilter
    {
        bool HitsFilter(ServerConnection sc, string databaseName);
    }
}
