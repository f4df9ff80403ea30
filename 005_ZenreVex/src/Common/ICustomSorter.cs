using System.Collections;
using System.ComponentModel;

namespace ZenreVex.Common
{
    /// <summary>
    /// Row comparer for a DataGrid column; the grid sets the direction before it sorts with it.
    /// </summary>
    public interface ICustomSorter : IComparer
    {
        ListSortDirection SortDirection { get; set; }
    }
}
