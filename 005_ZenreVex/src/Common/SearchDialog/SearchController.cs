using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// Runs a search box's query over the provider's items: each item's HitsSearchCriteria and
    /// each folder's HasSearchHitedItems are set, and the matching items are reported. Ending the
    /// search marks everything as matching again.
    /// </summary>
    public class SearchController : ISearchBoxObserver
    {
        private readonly ISearchableItemsProvider provider;
        private readonly Action<List<ISearchableItem>> onResultsUpdated;

        public SearchController(ISearchableItemsProvider provider, Action<List<ISearchableItem>> onResultsUpdated)
        {
            this.provider = provider;
            this.onResultsUpdated = onResultsUpdated;
        }

        public void OnSearchStarted()
        {
        }

        public void OnSearchedTextChanged(string searchedText)
        {
            var results = new List<ISearchableItem>();

            foreach (var item in provider.GetSearchableItems())
            {
                item.HitsSearchCriteria = SearchHelper.IsMatch(item.SearchText, searchedText);
                if (item.HitsSearchCriteria)
                    results.Add(item);
            }

            if (provider is ISearchableFolder folder)
                UpdateFolder(folder);

            onResultsUpdated?.Invoke(results);
        }

        public void OnSearchCompleted()
        {
            OnSearchedTextChanged(null);
        }

        private static bool UpdateFolder(ISearchableFolder folder)
        {
            // Every subfolder is updated, so no short-circuit over them.
            bool hasHits = folder.GetChildSearhableFolders().ToList().Select(UpdateFolder).ToList().Any(x => x);
            hasHits |= folder.GetChildSearchableItems().Any(x => x.HitsSearchCriteria);

            folder.HasSearchHitedItems = hasHits;
            return hasHits;
        }
    }
}
