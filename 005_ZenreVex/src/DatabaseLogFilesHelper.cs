using System;
using System.IO;
using System.Linq;

namespace ZenreVex
{
    /// <summary>
    ///     Helper to log creation / deletion logics
    /// </summary>
    public class DatabaseLogFilesHelper
    {
        /// <summary>
        ///     Gets filepath of the new log file.
        /// </summary>
        public static string GetLogFileName()
        {
            // The "g" format depends on culture and has only minute precision, so two calls in the
            // same minute give the same name. Slashes and colons are replaced because Windows file
            // names cannot contain them.
            return string.Format("{0}\\logs\\pgsqllog_{1}.txt", Environment.CurrentDirectory, DateTime.Now.ToString("g").Replace("/", "_").Replace(":", "_"));
        }

        /// <summary>
        ///     Removes log files created more than 2 days ago.
        /// </summary>
        public static void RemoverExpiredLogFiles()
        {
            var loggingDir = string.Format("{0}\\logs", Environment.CurrentDirectory);

            if (Directory.Exists(loggingDir))
            {
                // Searches subfolders too, and matches the text anywhere in the full path. A file
                // is deleted once its creation time is more than 48 hours old.
                Directory.GetFiles(loggingDir, "*", SearchOption.AllDirectories)
                    .Where(x => x.Contains("pgsqllog_"))
                    .Where(file => File.GetCreationTime(file) < DateTime.Now.AddDays(-2))
                    .ToList().ForEach(File.Delete);
            }
        }
    }
}
