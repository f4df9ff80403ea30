/*
 * Reports free system memory from a performance counter and this process's private memory, both in
 * megabytes. Errors in reading free memory are logged and read as float.MaxValue, so an unknown
 * value looks like plenty of memory.
 */
using System;
using System.Diagnostics;
using System.Management;
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;

namespace Common
{
    public partial class MemoryProvider
    {
        /// <summary>
        /// With no session, GetAvailableMemoryMb logs no progress message.
        /// </summary>
        public MemoryProvider() : this(null)
        {
            
        }

        /// <summary>
        /// Reads free memory from the "Memory / Available MBytes" performance counter; when the
        /// counter cannot be opened, free memory reads as unknown.
        /// </summary>
        public MemoryProvider(Session session)
        {
            _session = session;

            try
            {
                _ramCounter = new PerformanceCounter("Memory", "Available MBytes");
            }
            catch (Exception e)
            {
                // The error goes to the main logger rather than the session, and the counter stays
                // null.
                Logger.Main.LogException("in MemoryProvider: Available MBytes counter is not available", e);
            }
        }

        private readonly Session _session;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetAvailableMemoryMb()
        {
            try
            {
                _session?.LogMessage("Getting _ramCounter.netxValue...");
                // A counter that failed to open leaves _ramCounter null, which also yields
                // float.MaxValue.
                return _ramCounter?.NextValue() ?? float.MaxValue;
            }
            catch (Exception e)
            {
                Logger.Main.LogException("in GetAvailableMemoryMb", e);
                return float.MaxValue;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetUsedMemory()
        {
            using (var proc = Process.GetCurrentProcess())
            {
                // Converts bytes to megabytes: 52,428,800 bytes gives 50.0.
                return (proc.PrivateMemorySize64) / (float)(1024 * 1024);
            }
        }

        PerformanceCounter _ramCounter;
        private static bool _firstTime;
    }
}
