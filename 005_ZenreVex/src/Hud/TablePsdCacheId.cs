using System;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Key of the statistics gathered at one table window: the window and whether it is a zoom
    /// pool, since a zoom window shows a new table every hand.
    /// </summary>
    public struct TablePsdCacheId : IEquatable<TablePsdCacheId>
    {
        public IntPtr TableHwnd;
        public bool IsZoom;

        public bool Equals(TablePsdCacheId other)
        {
            return TableHwnd == other.TableHwnd && IsZoom == other.IsZoom;
        }

        public override bool Equals(object obj)
        {
            return obj is TablePsdCacheId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (TableHwnd.GetHashCode() * 397) ^ IsZoom.GetHashCode();
        }
    }
}
