using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    /// <summary>
    /// A popup (of a HUD or popup profile) prepared for the HUD: the display filters its stat page
    /// items use, ready to be checked against the hand being played.
    /// </summary>
    public class PopupProxy
    {
        public PopupProxy(Popup popup)
        {
            Popup = popup;

            var displayFilterIds = (popup?.StatPages ?? Enumerable.Empty<StatPage>())
                .SelectMany(x => x.StatPageItems)
                .SelectMany(x => (x.DisplayOptions?.GetDisplayFiltersIds() ?? Enumerable.Empty<int>())
                    .Concat((x.Content as IHasDisplayFilters)?.GetDisplayFiltersIds() ?? Enumerable.Empty<int>()))
                .Where(x => x > 0)
                .Distinct();

            var provider = Workflow.Get<FilterCheckProxyProvider>();
            DisplayFiltersProxies = displayFilterIds
                .Select(id => provider != null ? provider.GetProxy(id) : id.GetEntity<Filter>() is Filter filter ? new FilterCheckProxy(filter) : null)
                .Where(x => x != null)
                .ToList();
        }

        public Popup Popup { get; }

        public List<FilterCheckProxy> DisplayFiltersProxies { get; }
    }
}
