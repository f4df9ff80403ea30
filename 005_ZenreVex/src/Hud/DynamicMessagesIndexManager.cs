using System;
using System.Collections.Generic;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Numbers the dynamic messages of each table window in the order they arrive.
    /// </summary>
    public static class DynamicMessagesIndexManager
    {
        private static readonly Dictionary<IntPtr, int> LastIndexes = new Dictionary<IntPtr, int>();

        /// <summary>
        /// The next number of a message of the table: 1 for its first message, then 2, 3, ...
        /// </summary>
        public static int GetIndexOnTable(IntPtr tableHwnd)
        {
            lock (LastIndexes)
            {
                LastIndexes.TryGetValue(tableHwnd, out int index);
                LastIndexes[tableHwnd] = ++index;
                return index;
            }
        }
    }
}
