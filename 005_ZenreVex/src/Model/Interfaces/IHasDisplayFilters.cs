/*
 * Gives the ids of the display filters that an object uses.
 */
using System.Collections.Generic;

namespace ZenreVex.Model.Interfaces
{
    public interface IHasDisplayFilters
    {
        IEnumerable<int> GetDisplayFiltersIds();
    }
}
