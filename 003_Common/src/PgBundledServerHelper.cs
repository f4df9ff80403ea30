/*
 * Runs the bundled PostgreSQL `pg_ctl` tool to create, start, stop, restart and query the status
 * of a database cluster, and asks a running server where its data lives. Each operation has a
 * blocking form and an async wrapper that runs the blocking form on a task. Every `pg_ctl` call
 * goes through `Pgctl`, which resolves the executable under `PgsqlBinDirectory`. The status check
 * and the stop both turn a failed `pg_ctl` run into a logged outcome instead of an exception.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Gurock.SmartInspect;
using Npgsql;

namespace Common
{
    /// <summary>
    ///     PostgreSQL Bundled Server Helper
    ///     All static methods (to use in async/await etc.)
    /// </summary>
    public class PgBundledServerHelper
    {
        /// <summary>
        /// Chosen once, relative to the working directory at type initialization, so a later change
        /// of current directory does not move it.
        /// </summary>
        public static readonly string PgsqlBinDirectory = Environment.Is64BitOperatingSystem
            ? Environment.CurrentDirectory + @"\pgsql\bin"
            : Environment.CurrentDirectory + @"\pgsql x86\bin";

        #region Check status

        public static async Task<bool> IsServerActiveAsync(string dataDirectoty, Session log = null)
        {
            return await Task.Factory.StartNew(() => IsServerActive(dataDirectoty, log));
        }

        public static bool IsServerActive(string dataDirectory, Session log = null)
        {
            log?.EnterMethod("IsServerActive");
            try
            {
                // Any exception from running `pg_ctl status` is taken to mean no server is running
                // on that directory.
                Pgctl("pg_ctl", $@"status  -D ""{dataDirectory}""");
                log?.LogMessage($"Server is active on {dataDirectory}");

                log?.LeaveMethod("IsServerActive");
                return true;
            }
            catch (Exception)
            {
                log?.LogMessage($"Server is not active on {dataDirectory}");
                log?.LeaveMethod("IsServerActive");
                return false;
            }
        }

        #endregion Check status

        #region Cluster helper

        public static bool IsDatabaseCluster(string directory)
        {
            return Directory.Exists(directory) && File.Exists(Path.Combine(directory, "postgresql.conf"));
        }

        public static async Task<string> GetDatabaseClusterAsync(int activeServerPort)
        {
            return await Task.Factory.StartNew(() => GetDatabaseCluster(activeServerPort));
        }

        public static string GetDatabaseCluster(int activeServerPort)
        {
            // Connects as `postgres` with no password, so the server must accept that login
            // locally; `Open` failures propagate to the caller.
            using (var cnn = new NpgsqlConnection($"Host=127.0.0.1; Port={activeServerPort}; User ID=postgres;")
            )
            {
                cnn.Open();
                using (var cmd = new NpgsqlCommand("SHOW data_directory", cnn))
                {
                    using (var r = cmd.ExecuteReader())
                    {
                        if (r.Read())
                            return r[0].ToString().Replace("/", @"\");
                    }
                }

                // Reached only when `SHOW` returns no row.
                return null;
            }
        }

        #endregion Cluster helper

        #region Control Database Cluster

        public static void InitDatabaseCluster(string dataDirectory)
        {
            // The `-o` string is passed through to `initdb`, creating the cluster with superuser
            // `postgres`, UTF8 encoding and C locale.
            Pgctl("pg_ctl",
                @"initdb -D """ + dataDirectory + @"""  " +
                @"-o "" --username=postgres --encoding=UTF8 --locale=C""");
        }

        #region Start server

        public static async Task StartServerAsync(string dataDirectory, int port, string logFileName)
        {
            // The directory is created on the calling thread before the start task is queued.
            DirectoryHelper.CreateIfNotExists(dataDirectory);

            await Task.Factory.StartNew(() => StartServer(dataDirectory, port, logFileName));
        }

        public static void StartServer(string dataDirectory, int port, string logFileName)
        {
            // `-w` waits for startup; `-l` is added only for a non-empty log file. With port 5432
            // and no log, the options end `-p 5432 -c temp_buffers=32MB -c work_mem=32MB`.
            Pgctl("pg_ctl",
                @"start -w  " +
                (string.IsNullOrEmpty(logFileName) ? "" : @"-l """ + logFileName + @""" ") +
                @"-D """ + dataDirectory + @""" -m fast -o ""-B 512MB -p " + port + @" -c temp_buffers=32MB -c work_mem=32MB""");
        }

        #endregion

        #region Stop server

        public static async Task StopServerAsync(string dataDirectory, Session log = null)
        {
            await Task.Factory.StartNew(() => StopServer(dataDirectory, log));
        }

        public static void StopServer(string dataDirectory, Session log = null)
        {
            try
            {
                log?.LogMessage($"Stopping bundled server running at \"{dataDirectory}\"...");
                // Waits up to 15 seconds for the server to stop.
                Pgctl("pg_ctl", $@"stop -w -t 15 -D ""{dataDirectory}""");
            }
            catch (Exception e)
            {
                log?.LogException("in StopServer", e);
                // The failure is swallowed, so callers cannot tell whether the server stopped.
                log?.LogWarning("Server stopping skipped");
            }
        }

        #endregion

        #region Restart Server

        public static void RestartServer(string dataDirectory, int port, string logFileName, Session log = null)
        {
            StopServer(dataDirectory, log);
            // Runs even when the stop failed, because `StopServer` does not rethrow.
            StartServer(dataDirectory, port, logFileName);
        }

        #endregion

        #region Support

        private static string Pgctl(string exeName, string args)
        {
            return ExternalExeHelper.Execute(PgsqlBinDirectory + $@"\{exeName}.exe", args);
        }

        #endregion

        #endregion
    }
}
