using System.Collections.Generic;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor item holding several filters (a table, a page, a popup).
    /// </summary>
    public interface IMultipleFiltersContainer
    {
        IEnumerable<int> GetFilterIds();
    }
}
