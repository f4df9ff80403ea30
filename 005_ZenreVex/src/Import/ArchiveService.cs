using System;
using System.IO;
using ZenreVex.Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// Moves imported files into the archive folder.
    /// </summary>
    public class ArchiveService
    {
        /// <summary>
        /// Moves the file into the archive folder under its own name (a number is added when the
        /// name is taken). An open stream on the file is closed first so the file can move.
        /// </summary>
        public void ArchiveFile(string file, string archiveDirectory, FileStream openedStream, bool toLog = true)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(archiveDirectory) || !File.Exists(file))
                    return;

                Directory.CreateDirectory(archiveDirectory);

                string target = Path.Combine(archiveDirectory, Path.GetFileName(file));
                for (int i = 1; File.Exists(target); i++)
                    target = Path.Combine(archiveDirectory, $"{Path.GetFileNameWithoutExtension(file)} ({i}){Path.GetExtension(file)}");

                openedStream?.Dispose();
                File.Move(file, target);

                if (toLog)
                    LogSessions.AutoImport.LogMessage($"File {file} archived to {target}");
            }
            catch (Exception ex)
            {
                LogSessions.AutoImport.LogExceptionUnique("in ArchiveService.ArchiveFile", ex);
            }
        }
    }
}
