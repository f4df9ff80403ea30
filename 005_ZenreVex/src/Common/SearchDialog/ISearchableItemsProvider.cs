using System.Collections.Generic;

namespace ZenreVex.Common.SearchDialog
{
    public interface ISearchableItemsProvider
    {
        IEnumerable<ISearchableItem> GetSearchableItems();
    }
}
