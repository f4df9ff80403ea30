/*
 * Backs a dialog that picks one MultiEntity from a list sorted by name, with incremental search.
 * The constructor wraps each entity in a MultiEntityViewModel, uses that one collection as both
 * ItemsToSearch and Items, and registers itself with a SearchController as the item provider. Each
 * search callback replaces SearchResults and then re-picks the selection if the current item no
 * longer matches. Arrow-key calls step SelectedItem through SearchResults while searching and
 * through Items otherwise. OkCommand and CancelCommand raise DialogSuccess or DialogCanceled, and
 * DialogResult unwraps the selected model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common.SearchDialog;

namespace ZenreVex.Common
{
    public class SearchMultiEntityDialogViewModel<T> : ObservableObject, ISearchableItemsProvider, IKeyUpDownObserver, IDialogViewModel<T> where T : MultiEntity
    {
        private SearchController m_searchController;
        private SearchBoxViewModel m_searchBox;
        private ObservableCollection<MultiEntityViewModel<T>> m_items;
        private ObservableCollection<MultiEntityViewModel<T>> m_searchResults;
        private MultiEntityViewModel<T> m_selectedItem;

        /// <summary>
        /// Lists the entities by name with the first one selected; typing in the search box
        /// narrows the list, keeping a matching selection.
        /// </summary>
        public SearchMultiEntityDialogViewModel(IEnumerable<T> entities)
        {
            // Sorting by Name happens once here, and this order is what arrow navigation and
            // first-match selection follow.
            ItemsToSearch = new ObservableCollection<MultiEntityViewModel<T>>(
                entities.OrderBy(x => x.Name).Select(x => new MultiEntityViewModel<T>(x)));
            // Items and ItemsToSearch are the same collection, so the search covers exactly the
            // listed items.
            Items = ItemsToSearch;
            // A copy of all items, so SearchResults is filled before the first search runs.
            SearchResults = new ObservableCollection<MultiEntityViewModel<T>>(Items);
            ShowItems = true;

            // The selection is rechecked after every result update; SearchBox?. covers a callback
            // that comes before SearchBox is assigned.
            m_searchController = new SearchController(this, results =>
            {
                OnSearchResultsUpdate(results);
                UpdateSelection(SearchBox?.SearchedText);
            });
            SearchBox = new SearchBoxViewModel(m_searchController);

            // This is null when the input sequence is empty.
            SelectedItem = Items.FirstOrDefault();
        }

        public bool ShowItems { get; set; }

        public ObservableCollection<MultiEntityViewModel<T>> ItemsToSearch { get; set; }

        public SearchBoxViewModel SearchBox
        {
            get { return m_searchBox; }
            set
            {
                m_searchBox = value;
                RaisePropertyChanged("SearchBox");
            }
        }

        public ObservableCollection<MultiEntityViewModel<T>> Items
        {
            get { return m_items; }
            set
            {
                m_items = value;
                RaisePropertyChanged("Items");
            }
        }

        private void UpdateSelection(string query)
        {
            // A selection that still matches is kept. Otherwise the first matching item in Items
            // order is chosen, or null if none match. For example, with A, B, C and B selected, a
            // search that excludes B but matches A selects A.
            if (SelectedItem == null || !SelectedItem.HitsSearchCriteria)
                SelectedItem = Items.FirstOrDefault(x => x.HitsSearchCriteria);
        }

        public ObservableCollection<MultiEntityViewModel<T>> SearchResults
        {
            get { return m_searchResults; }
            set
            {
                m_searchResults = value;
                RaisePropertyChanged("SearchResults");
            }
        }

        public MultiEntityViewModel<T> SelectedItem
        {
            get { return m_selectedItem; }
            set
            {
                m_selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        public string Watermark { get; set; }

        public IEnumerable<ISearchableItem> GetSearchableItems()
        {
            return ItemsToSearch;
        }

        public void OnKeyArrowDownDown()
        {
            ObservableCollection<MultiEntityViewModel<T>> toListItem = SearchBox.IsSearching ? SearchResults : Items;
            if (SelectedItem != null)
            {
                int index = toListItem.IndexOf(SelectedItem);
                // If the selection is not in the active list, for example after the results were
                // replaced, the key does nothing.
                if (index == -1)
                    return;
                // Scans forward to the next matching item. At the last match the selection stays
                // where it is, with no wrap-around.
                for (int i = index + 1; i < toListItem.Count; ++i)
                    if (toListItem[i].HitsSearchCriteria)
                    {
                        SelectedItem = toListItem[i];
                        return;
                    }
            }
        }

        public void OnKeyArrowUpDown()
        {
            ObservableCollection<MultiEntityViewModel<T>> toListItem = SearchBox.IsSearching ? SearchResults : Items;
            // With no selection, the arrow keys cannot start one.
            if (SelectedItem != null)
            {
                int index = toListItem.IndexOf(SelectedItem);
                if (index == -1)
                    return;
                // The mirror of the down scan: it walks backward to the previous match and stops
                // at the top.
                for (int i = index - 1; i >= 0; --i)
                    if (toListItem[i].HitsSearchCriteria)
                    {
                        SelectedItem = toListItem[i];
                        return;
                    }
            }
        }

        /// <summary>
        /// A new command object is created on each read.
        /// </summary>
        public ICommand CancelCommand => new RelayCommand(() => OnDialogCanceled());

        /// <summary>
        /// OK is enabled only while an item is selected.
        /// </summary>
        public ICommand OkCommand => new RelayCommand(() => OnDialogSuccess(), () => SelectedItem != null);

        public event Action DialogSuccess;

        public event Action DialogCanceled;

        /// <summary>
        /// This is null when nothing is selected.
        /// </summary>
        public T DialogResult => SelectedItem?.GetModel();

        private void OnSearchResultsUpdate(List<ISearchableItem> newResults)
        {
            // The cast requires every result to be a MultiEntityViewModel<T>; GetSearchableItems
            // supplies only items of that type.
            SearchResults = newResults.Cast<MultiEntityViewModel<T>>().ToObservableCollection();
        }

        private void OnDialogCanceled()
        {
            DialogCanceled();
        }

        private void OnDialogSuccess()
        {
            DialogSuccess();
        }
    }
}
