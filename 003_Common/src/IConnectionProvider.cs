namespace Common
{
    /// <summary>
    /// Names the server and database that ConnectionProvider opens connections to.
    /// </summary>
    public interface IConnectionProvider
    {
        ServerConnection ServerConnection { get; }

        string DatabaseName { get; }
    }
}
