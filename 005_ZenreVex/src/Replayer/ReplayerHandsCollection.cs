using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The rows of the replayer's hand list. The collection shows the rows that hit the current
    /// filter and keeps all the others, so a filter can be cleared again. Removing a row removes
    /// it for good.
    /// </summary>
    public class ReplayerHandsCollection : ObservableCollection<ReplayerHandListItemViewModel>
    {
        private readonly List<ReplayerHandListItemViewModel> _allItems;

        public ReplayerHandsCollection(IEnumerable<ReplayerHandListItemViewModel> items)
            : base(items)
        {
            _allItems = this.ToList();
        }

        public ReplayerHandListFilter Filter { get; private set; }

        /// <summary>
        /// Shows only the rows whose hands hit the filter. The rows are checked off the calling
        /// thread; the list changes on it.
        /// </summary>
        public async Task ApplyFilter(ReplayerHandListFilter filter)
        {
            var all = _allItems.ToList();
            var hits = await Task.Run(() => all.Where(x => filter.Hits(x.Model.Hand)).ToList());

            Filter = filter;
            Reset(hits);
        }

        /// <summary>
        /// Shows every row again.
        /// </summary>
        public Task ClearFilter()
        {
            Filter = null;
            Reset(_allItems);
            return Task.FromResult(0);
        }

        protected override void RemoveItem(int index)
        {
            _allItems.Remove(this[index]);
            base.RemoveItem(index);
        }

        private void Reset(IEnumerable<ReplayerHandListItemViewModel> items)
        {
            var list = items.ToList();

            Items.Clear();
            foreach (var item in list)
                Items.Add(item);

            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }
}
