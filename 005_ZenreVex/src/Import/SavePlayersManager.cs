using System;
using System.Threading;
using ZenreVex.Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// Watches memory while statistics are built. When the process runs short of memory the
    /// builders' players are written out and dropped from memory, and the builders wait for it.
    /// </summary>
    public class SavePlayersManager : IDisposable
    {
        /// <summary>
        /// Memory use, in MB, above which players are saved.
        /// </summary>
        private const long CriticalMemoryMb = 6000;

        private readonly ThreadLocal<BuildStatsHelper> _helpers;
        private readonly Timer _timer;
        private readonly ManualResetEventSlim _saved = new ManualResetEventSlim(true);
        private readonly object _lock = new object();
        private bool _disposed;

        public SavePlayersManager(ThreadLocal<BuildStatsHelper> helpers)
        {
            _helpers = helpers;
            _timer = new Timer(_ => CheckMemory(), null, 5000, 5000);
        }

        public bool CriticalMemoryMode { get; private set; }

        public void WaitUntillSavePlayersFininshed()
        {
            _saved.Wait();
        }

        private void CheckMemory()
        {
            lock (_lock)
            {
                if (_disposed || CriticalMemoryMode)
                    return;

                if (GC.GetTotalMemory(false) / (1024 * 1024) < CriticalMemoryMb)
                    return;

                CriticalMemoryMode = true;
                _saved.Reset();
            }

            try
            {
                LogSessions.Import.LogWarning("Critical memory while building statistics: saving players");
                foreach (BuildStatsHelper helper in _helpers.Values)
                {
                    helper.PsdCache.FlushAllItems();
                    helper.PsdCache.Clear();
                }
            }
            catch (Exception ex)
            {
                LogSessions.Import.LogExceptionUnique("in SavePlayersManager.CheckMemory", ex);
            }
            finally
            {
                GC.Collect();
                lock (_lock)
                {
                    CriticalMemoryMode = false;
                    _saved.Set();
                }
            }
        }

        public void Dispose()
        {
            lock (_lock)
                _disposed = true;
            _timer.Dispose();
            _saved.Set();
        }
    }
}
