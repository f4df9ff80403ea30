using System;
using System.Collections.Generic;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Lists the windows of a process.
    /// </summary>
    public class WindowByProcessHelper
    {
        /// <summary>
        /// The top-level windows created by any thread of the process, in the order the threads
        /// and their windows are enumerated.
        /// </summary>
        public IEnumerable<IntPtr> GetWindowsFromProcessThreads(int processId)
        {
            return WinApiHelper.GetWindowsByProcess(processId);
        }
    }
}
