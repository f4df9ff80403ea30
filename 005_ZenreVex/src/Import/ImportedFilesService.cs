using System;
using System.IO;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// Remembers in imported_files which files were imported, with their size and change time, so
    /// an unchanged file is not read twice.
    /// </summary>
    public static class ImportedFilesService
    {
        public static bool IsFileImported(string filePath)
        {
            var info = new FileInfo(filePath);
            using (NpgsqlConnection conn = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("SELECT 1 FROM imported_files WHERE file_path = @file_path AND last_modified_date = @last_modified_date AND file_size = @file_size LIMIT 1", conn))
            {
                cmd.Parameters.AddWithValue("file_path", filePath);
                cmd.Parameters.AddWithValue("last_modified_date", NpgsqlDbType.Timestamp, TruncateToSeconds(info.LastWriteTime));
                cmd.Parameters.AddWithValue("file_size", info.Length);
                return cmd.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// False when the check fails, so the file is read again rather than lost.
        /// </summary>
        public static bool IsFileImportedOrCatch(string filePath, bool writeToLogIfImported = false)
        {
            try
            {
                bool imported = IsFileImported(filePath);
                if (imported && writeToLogIfImported)
                    LogSessions.AutoImport.LogMessage($"File {filePath} is already imported");
                return imported;
            }
            catch (Exception ex)
            {
                LogSessions.Import.LogExceptionUnique("in ImportedFilesService.IsFileImportedOrCatch", ex);
                return false;
            }
        }

        public static void MarkFileAsImported(string filePath)
        {
            var info = new FileInfo(filePath);
            "SELECT update_imported_file(@file_path, @last_modified_date, @file_size)".ExecuteNonQuery(
                new NpgsqlParameter("file_path", filePath),
                new NpgsqlParameter("last_modified_date", NpgsqlDbType.Timestamp) { Value = TruncateToSeconds(info.LastWriteTime) },
                new NpgsqlParameter("file_size", info.Length));
        }

        private static DateTime TruncateToSeconds(DateTime date)
        {
            return new DateTime(date.Ticks - date.Ticks % TimeSpan.TicksPerSecond, date.Kind);
        }
    }
}
