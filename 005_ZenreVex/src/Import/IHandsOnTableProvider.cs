/*
 * Gives the last hands at a table, and whether there are any, keyed by the table's window handle.
 */
using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public interface IHandsOnTableProvider
    {
        List<Hand> GetLastHandsOnTable(System.IntPtr tableHwnd);
        bool HasHandsOnTable(System.IntPtr tableHwnd);
    }
}
