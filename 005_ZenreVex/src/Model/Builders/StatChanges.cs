using System;
using System.Collections.Generic;

namespace ZenreVex.Model.Builders
{
    /// <summary>
    /// Changes read for a stat, applied in order to the filters cloned for it.
    /// </summary>
    public class StatChanges
    {
        public List<Action<Filter>> Actions = new List<Action<Filter>>();

        public void ApplyToFilter(Filter filter)
        {
            foreach (var action in Actions)
                action(filter);
        }
    }
}
