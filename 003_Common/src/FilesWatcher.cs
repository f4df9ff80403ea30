/*
 * Reports changed files in one directory by two routes that share a length cache and a lock. The
 * first route is watcher events, filtered by extension suffix. The second is an optional timer
 * scan of the whole tree that compares each file's length with its last seen value. Set
 * EnableScanByTimer and ScanFilesIntervalMs first, then set Enabled to true to start both routes.
 * FileChanged handlers run while the lock is held, on watcher or timer threads.
 */
using Gurock.SmartInspect;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Common
{
    public class FilesWatcher : IDisposable
    {
        /// <summary>
        /// An empty extensions list accepts every file. No events arrive until Enabled is set to
        /// true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilesWatcher(string directory, SessionAdvanced sa, params string[] extensions)
        {
            _sa = sa;
            Directory = directory;
            _extenstions = extensions;
            // The watcher keeps its default of not including subdirectories, so events cover only
            // the top level while the timer scan covers all subdirectories.
            _fsw = new FileSystemWatcher(directory);
            _fsw.Changed += OnChanged;
            _fsw.Created += OnChanged;
            _fsw.Renamed += OnChanged;
            _fsw.Deleted += OnRemoved;
            _fsw.Error += OnError;
        }

        private readonly SessionAdvanced _sa;
        private readonly string[] _extenstions;
        public int ScanFilesIntervalMs = 1000;
        public bool EnableScanByTimer = false;

        /// <summary>
        /// Maps each full path to its last seen length in bytes; only the timer scan adds entries.
        /// </summary>
        public Dictionary<string, long> _filesCache = new Dictionary<string, long>();
        private string _directory;

        public string Directory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _directory;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _directory = value; }
        }

        private readonly FileSystemWatcher _fsw;
        public event Action<string> FileChanged;
        Timer _timer;

        object _locker = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            lock (_locker)
            {
                // The suffix match is case-sensitive, so ".TXT" does not pass an extension of
                // ".txt".
                if (_extenstions.Length == 0 || _extenstions.Any(x => e.FullPath.EndsWith(x)))
                {
                    FileChanged?.Invoke(e.FullPath);

                    // Dropping the entry makes the next scan record the new length silently
                    // instead of reporting the same change a second time.
                    DictionaryExtensions.RemoveIfExists(_filesCache, e.FullPath);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRemoved(object sender, FileSystemEventArgs e)
        {
            lock (_locker)
            {
                DictionaryExtensions.RemoveIfExists(_filesCache, e.FullPath);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnScanTimerEllapsed(object sender, ElapsedEventArgs e)
        {
            // This flag is checked on each tick, so clearing it pauses scanning while the timer
            // keeps firing.
            if (!EnableScanByTimer) { return; }

            lock (_locker)
            {
                IEnumerable<string> files;
                if (_extenstions.Length != 0)
                {
                    files = System.IO.Directory.GetFiles(Directory, "*", SearchOption.AllDirectories)
                        .Where(x => _extenstions.Any(y => x.EndsWith(y)));
                }
                else
                {
                    files = System.IO.Directory.GetFiles(Directory, "*", SearchOption.AllDirectories);
                }

                foreach (var file in files) 
                {
                    try
                    {
                        var length = new FileInfo(file).Length;

                        // A file seen for the first time is only recorded. Example: cached at 100
                        // bytes and now 120, it raises FileChanged once and stores 120; an edit
                        // that keeps the length at 100 goes unnoticed by the scan.
                        if (_filesCache.TryGetValue(file, out var oldLength))
                        {
                            if (!object.Equals(oldLength, length))
                            {
                                FileChanged?.Invoke(file);
                                _filesCache[file] = length;
                            }
                        }
                        else
                        {
                            _filesCache.Add(file, length);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure for one file, such as the file vanishing after the listing, is
                        // logged and the scan goes on.
                        _sa?.LogExceptionUnique("in FilesWatcher.OnScanTimerEllapsed", ex, level: Level.Warning);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            _fsw?.Dispose();
            _timer?.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnError(object sender, ErrorEventArgs e) => _sa?.LogErrorUnqiue("Error on FilesWatcher.OnChanged: \n" + e.GetException(), level: Level.Warning);

        public bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting false stops only the watcher's events; a running timer is left alone.
                _fsw.EnableRaisingEvents = value;

                if (value)
                {
                    // Every true setting with scanning on disposes any previous timer and creates
                    // a new one.
                    if (EnableScanByTimer)
                    {
                        _timer?.Dispose();
                        _timer = new System.Timers.Timer(ScanFilesIntervalMs);
                        _timer.Elapsed += OnScanTimerEllapsed;
                        _timer.Start();
                    }
                }
            }
        }
    }
}
