using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Every saved filter group, to pick from when filling a street's group list.
    /// </summary>
    public class AvailableFilterGroupsViewModel : ObservableObject
    {
        public AvailableFilterGroupsViewModel()
        {
            Items = new ObservableCollection<FilterGroupViewModel>(
                Workflow.Get<Repository<FilterGroup>>().ListObjects.Select(x => new FilterGroupViewModel(x)));
        }

        public ObservableCollection<FilterGroupViewModel> Items { get; }
    }
}
