/*
 * Collects changed file paths reported by one FilesWatcher per directory into a shared list and
 * hands them on in batches on a timer. Watcher callbacks, directory additions and the timer tick
 * all take the same lock, since the timer and the watchers can fire on different threads. Each
 * tick swaps the pending list for a fresh one and calls FilesChanged with the old list, so a path
 * reported twice between ticks is delivered once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;
using Gurock.SmartInspect;

namespace Common
{
    public class FilesWatcherQueued : IDisposable
    {
        private readonly SessionAdvanced _session;
        private readonly string[] _filters;

        private readonly object _lockObj;

        /// <summary>
        /// Called from the timer's thread, outside the lock, with a list the handler may keep;
        /// ticks with no pending paths do not call it.
        /// </summary>
        public Action<List<string>> FilesChanged;

        private List<string> _changedFiles;
        private readonly List<FilesWatcher> _filesWatchers;

        private readonly Timer _timer;

        /// <summary>
        /// Starts watching every directory at once for files ending in one of filters (all files
        /// when none is given) and hands over the collected paths every intervalMs.
        /// </summary>
        public FilesWatcherQueued(IEnumerable<string> directories, int intervalMs, SessionAdvanced session, params string[] filters)
        {
            _session = session;
            _filters = filters;
            _lockObj = new object();
            _changedFiles = new List<string>();
            _filesWatchers = new List<FilesWatcher>();

            foreach (var dir in directories)
                AddDirectoryToMonitor(dir);

            _timer = new Timer(intervalMs);
            _timer.Elapsed += TimerOnElapsed;
            _timer.Start();
        }

        public bool Enabled
        {
            set
            {
                lock (_lockObj)
                {
                    _filesWatchers.ForEach(x => x.Enabled = value);
                }
            }
        }

        /// <summary>
        /// Can be called after construction and adds a new watcher even for a directory already
        /// monitored, which IsDirectoryMonitored lets callers check first.
        /// </summary>
        public void AddDirectoryToMonitor(string dir)
        {
            lock (_lockObj)
            {
                var f = new FilesWatcher(dir, _session, _filters);
                f.FileChanged += FilesWatcherOnFileChanged;

                _filesWatchers.Add(f);

                f.Enabled = true;
            }
        }

        private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            var send = false;

            List<string> filesSnapShot = null;

            lock (_lockObj)
            {
                if (_changedFiles.Count > 0)
                {
                    filesSnapShot = _changedFiles;
                    send = true;

                    _changedFiles = new List<string>();
                }
            }

            // The handler runs after the lock is released, so a slow handler does not hold up
            // watchers reporting paths for the next batch.
            if (send)
            {
                var handler = FilesChanged;
                if (handler != null)
                {
                    handler(filesSnapShot);
                }
            }
        }

        public bool IsDirectoryMonitored(string dir)
        {
            lock (_lockObj)
            {
                return _filesWatchers.Any(x => x.Directory == dir);
            }
        }

        private void FilesWatcherOnFileChanged(string s)
        {
            lock (_lockObj)
            {
                if (!_changedFiles.Contains(s))
                {
                    _changedFiles.Add(s);
                }
            }
        }

        public void Dispose()
        {
            _timer?.Dispose();

            _filesWatchers.ForEach(x => x.Dispose());
        }
    }
}
