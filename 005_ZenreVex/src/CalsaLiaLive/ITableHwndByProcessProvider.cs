using System;

namespace CalsaLiaLive
{
    /// <summary>
    /// Finds the table window shown by the process that owns a live connection.
    /// </summary>
    public interface ITableHwndByProcessProvider
    {
        bool CanProvide(int processId);

        /// <summary>
        /// IntPtr.Zero when no window is found.
        /// </summary>
        IntPtr GetTableHwnd(int processId);
    }
}
