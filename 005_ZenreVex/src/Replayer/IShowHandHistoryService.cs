namespace ZenreVex.Replayer
{
    /// <summary>
    /// Shows the text of a hand history.
    /// </summary>
    public interface IShowHandHistoryService
    {
        /// <summary>
        /// topmost keeps the window above other topmost windows, such as a replayer kept on top.
        /// </summary>
        void ShowHandHistory(string handHistory, bool topmost);
    }
}
