using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Filters listed in display options (the filters a player must hit, or must not); filters
    /// dropped on the list are added to it.
    /// </summary>
    public class FiltersListViewModel : ListViewModel<Filter, MultiEntityViewModel<Filter>>, IDropReceiver<Filter>
    {
        public FiltersListViewModel(List<Filter> model)
            : base(model, null, x => new MultiEntityViewModel<Filter>(x))
        {
        }

        public bool OnDragOver(Filter filter)
        {
            return filter != null && !Items.Any(x => x.Model.Id == filter.Id);
        }

        public void Receive(Filter filter)
        {
            AddItem(new MultiEntityViewModel<Filter>(filter));
        }
    }
}
