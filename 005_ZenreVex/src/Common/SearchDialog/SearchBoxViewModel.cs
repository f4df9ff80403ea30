using System.Windows.Input;
using Common;

namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// The text box of a search. Typing into an empty box starts a search, every change of the
    /// text is passed on, and clearing the text ends the search.
    /// </summary>
    public class SearchBoxViewModel : ObservableObject
    {
        private readonly ISearchBoxObserver observer;
        private string searchedText;
        private bool isSearching;
        private string watermark;

        public SearchBoxViewModel(ISearchBoxObserver observer)
        {
            this.observer = observer;
        }

        public string SearchedText
        {
            get => searchedText;
            set
            {
                if (searchedText == value)
                    return;

                searchedText = value;
                RaisePropertyChanged(nameof(SearchedText));

                if (string.IsNullOrEmpty(value))
                {
                    if (IsSearching)
                    {
                        IsSearching = false;
                        observer?.OnSearchCompleted();
                    }
                    return;
                }

                if (!IsSearching)
                {
                    IsSearching = true;
                    observer?.OnSearchStarted();
                }

                observer?.OnSearchedTextChanged(value);
            }
        }

        public bool IsSearching
        {
            get => isSearching;
            private set
            {
                isSearching = value;
                RaisePropertyChanged(nameof(IsSearching));
            }
        }

        public string Watermark
        {
            get => watermark;
            set
            {
                watermark = value;
                RaisePropertyChanged(nameof(Watermark));
            }
        }

        public ICommand ClearCommand => new RelayCommand(() => SearchedText = null);
    }
}
