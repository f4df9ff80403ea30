using System;
using System.Timers;

namespace Common
{
    /// <summary>
    /// Writes the process's used memory and the system's available memory to the main log once
    /// a minute while started.
    /// </summary>
    public class MemoryLogger : IDisposable
    {
        private const int LogIntervalMs = 60000;

        private readonly MemoryProvider memoryProvider = new MemoryProvider();
        private readonly Timer timer = new Timer(LogIntervalMs);

        public MemoryLogger()
        {
            timer.Elapsed += (s, e) => Log();
        }

        public MemoryLogger Start()
        {
            Log();
            timer.Start();
            return this;
        }

        public void Stop()
        {
            timer.Stop();
        }

        private void Log()
        {
            Logger.Main.LogMessage(string.Format("Memory: used {0:F0} MB, available {1:F0} MB",
                memoryProvider.GetUsedMemory(), memoryProvider.GetAvailableMemoryMb()));
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
