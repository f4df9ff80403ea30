/*
 * Turns the four file system notifications for one directory and filter into a single Changed
 * callback, which gets this wrapper and the raw event arguments. The constructor only wires the
 * handlers. Events flow once Start enables raising, and Stop pauses them without unhooking. Both
 * return the instance so calls can be chained, as StartNew does.
 */
using System;
using System.IO;

namespace Common
{
    public class DirectoryWatcher : IDisposable
    {
        public Action<DirectoryWatcher, FileSystemEventArgs> Changed;

        private FileSystemWatcher _fileSystemWatcher;

        /// <summary>
        /// Watches files matching filesFilter in dirPath; nothing is reported until Start.
        /// </summary>
        public DirectoryWatcher(string dirPath, string filesFilter)
        {
            _fileSystemWatcher = new FileSystemWatcher(dirPath, filesFilter);
            _fileSystemWatcher.Changed += OnChanged;
            _fileSystemWatcher.Created += OnChanged;
            _fileSystemWatcher.Deleted += OnChanged;
            // Renames arrive as RenamedEventArgs, which derives from FileSystemEventArgs, so a
            // Changed handler can cast to read the old name.
            _fileSystemWatcher.Renamed += OnChanged;
        }

        public static DirectoryWatcher StartNew(string dirPath, string filesFilter = "*.*")
        {
            return new DirectoryWatcher(dirPath, filesFilter).Start();
        }

        public DirectoryWatcher Start()
        {
            _fileSystemWatcher.EnableRaisingEvents = true;

            return this;
        }

        public DirectoryWatcher Stop()
        {
            _fileSystemWatcher.EnableRaisingEvents = false;

            return this;
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            Changed?.Invoke(this, e);
        }

        public void Dispose()
        {
            _fileSystemWatcher?.Dispose();
        }
    }
}
