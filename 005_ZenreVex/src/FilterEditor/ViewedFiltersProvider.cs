/*
 * Keeps a process-wide list of filter view models in the order they were selected in the item
 * pool.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    public class ViewedFiltersProvider
    {
        public static List<FilterViewModel> ViewedFilters;

        /// <summary>
        /// Runs once, on first use of the type. Each selected filter is removed and re-added so it
        /// moves to the end of the list.
        /// </summary>
        static ViewedFiltersProvider()
        {
            ViewedFilters = new List<FilterViewModel>();
            Workflow.EventAggregator.GetEvent<SelectedItemChangedInItemsPool<FilterViewModel>>().Subscribe(filter =>
            {
                ViewedFilters.RemoveIfExists(filter);
                ViewedFilters.Add(filter);
            });
        }
    }
}
