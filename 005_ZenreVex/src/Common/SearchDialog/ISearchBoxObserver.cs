namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// Told by a search box when typing starts a search, when the text changes and when the text
    /// is cleared.
    /// </summary>
    public interface ISearchBoxObserver
    {
        void OnSearchStarted();

        void OnSearchedTextChanged(string searchedText);

        void OnSearchCompleted();
    }
}
