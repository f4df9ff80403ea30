/*
 * Brings up the database before the application uses it. It first tries a configured custom
 * PostgreSQL server, then falls back to a bundled server whose cluster lives in
 * ConfigDbServer.I.DataDirectory. Settings are shared through the ConfigDbServer.I singleton,
 * which is changed and saved when the custom server fails or the user picks another server.
 * Blocking helper calls run inside Task.Factory.StartNew so callers can await them.
 */
using System;
using System.Threading.Tasks;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Properties;
using Common;

namespace ZenreVex
{
    /// <summary>
    ///     Helper for initialization of database service
    /// </summary>
    public class DatabaseLoader
    {
        public static async Task LoadAsync(ILoadStatusObserver observer)
        {
            if (ConfigDbServer.I.IsUsingCustomServer)
            {
                // The && means VerifyDatabase runs only after TryConnect succeeds, and both run
                // off the calling thread.
                if (await Task<bool>.Factory.StartNew(() => DatabaseService.TryConnect(null, null) && DatabaseService.VerifyDatabase(null, null)))
                {
                    LogSessions.Database.LogMessage("Connection to custom posgres server is successfull");
                    return;
                }

                LogSessions.Database.LogMessage("Failed to connect to custom postgres server");
                // Clearing the flag and saving makes this launch and later ones use the bundled
                // server instead of retrying the failed one.
                ConfigDbServer.I.IsUsingCustomServer = false;
                ConfigDbServer.I.Save();
            }

            try
            {
                // The cluster must exist before the server can be checked or started, so this is
                // awaited first.
                await Task.Factory.StartNew(() => InitIfNotExists(ConfigDbServer.I.DataDirectory, observer));
                DatabaseLogFilesHelper.RemoverExpiredLogFiles();
                // An already running server is reused as is, with only a warning logged.
                if (!await PgBundledServerHelper.IsServerActiveAsync(ConfigDbServer.I.DataDirectory, LogSessions.Database))
                {
                    observer.OnStatusChanged("Starting database server...");
                    LogSessions.Database.LogMessage($"Starting bundled server  on {ConfigDbServer.I.DataDirectory}: {ConfigDbServer.I.ServerConnection.Port}...");
                    // Each start gets its own log file named from the current time, and files
                    // older than two days were pruned just above.
                    await PgBundledServerHelper.StartServerAsync(
                        ConfigDbServer.I.DataDirectory,
                        ConfigDbServer.I.ServerConnection.Port,
                        DatabaseLogFilesHelper.GetLogFileName());
                    LogSessions.Database.LogMessage("PostgreSQL bundled server successfully started on " + ConfigDbServer.I.DataDirectory);
                }
                else
                {
                    LogSessions.Database.LogWarning("Bundled server is already running. Probably server failed to stop after the last shutdown. Consider installing external PostgreSQL server.");
                }
            }
            catch (Exception e)
            {
                LogSessions.Database.LogException(string.Format("Can't start database server on {0}: {1}",
                    ConfigDbServer.I.DataDirectory, ConfigDbServer.I.ServerConnection.Port), e);
                new MessageBoxDialogService().ShowOkDialog(string.Format("{0} {1} {2}",
                    MainWindow.CantConnectToBundledPostgres,
                    MainWindow.AlsoDeleteFolderMayHelp,
                    ConfigDbServer.I.DataDirectory));

                // Falls back to a fixed database name when no custom name is stored yet.
                var dr = new DatabaseDialogServiceService().ShowDialog(ConfigDbServer.I.CustomServerConnection, DatabaseTypes.TELVAREL3,
                    ConfigDbServer.I.CustomServerDatabaseName ?? "CalsaLia3", true, true, null);
                if (dr != null)
                {
                    LogSessions.Database.LogMessage($"User selected external postgres server {dr.ServerConnection}/{dr.DatabaseName}");

                    // The chosen server is only stored and saved here; this method makes no
                    // connection to it.
                    ConfigDbServer.I.SetCustomServer(dr.ServerConnection, dr.DatabaseName).Save();
                }
                else
                {
                    LogSessions.Database.LogMessage("PostgreSQL server dialog canceled. Closing application...");
                    // Cancelling the dialog leaves no usable server, so the application is shut
                    // down.
                    ApplicationHelper.ShutDown();
                }
            }
        }

        /// <summary>
        ///     Creates DB if not exists
        /// </summary>
        public static async Task CreateDatabaseIfNotExists(string databaseName, ServerConnection sc, ILoadStatusObserver observer)
        {
            var isExist = await Task<bool>.Factory.StartNew(() => PgDatabaseHelper.DatabaseExists(databaseName, sc));

            if (!isExist)
            {
                LogSessions.Database.LogMessage($"Creating database : {sc}; {databaseName}");
                // The observer may be null here, unlike in LoadAsync, which calls it directly.
                observer?.OnStatusChanged("Creating database...");

                await Task.Factory.StartNew(() => DatabaseService.CreateDatabase(sc, databaseName));
            }
        }

        /// <summary>
        ///     Initializes db if not exists
        /// </summary>
        private static void InitIfNotExists(string dir, ILoadStatusObserver observer)
        {
            // An existing cluster is kept untouched, so initialization happens at most once per
            // directory.
            if (PgBundledServerHelper.IsDatabaseCluster(dir))
                return;

            LogSessions.Database.LogMessage("Initializing database cluseter on " + dir);
            observer.OnStatusChanged("Initializing database cluster...");

            // Whatever already sits at dir is deleted, so the cluster is created in a fresh
            // directory and any other files there are lost.
            DirectoryHelper.DeleteIfExists(dir);
            PgBundledServerHelper.InitDatabaseCluster(dir);
        }
    }
}
