/*
 * Event data with one public flag that tells handlers whether table stats mode was turned on.
 */
using System;

namespace ZenreVex.DataView
{
    public class TableStatsModeChangedEventArgs : EventArgs
    {
        public bool IsTableStatsModeActivated;

        public TableStatsModeChangedEventArgs()
        {
        }
    }
}
