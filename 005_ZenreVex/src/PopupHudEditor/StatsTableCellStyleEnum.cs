namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Temporary looks a cell can take on top of its own.
    /// </summary>
    public enum StatsTableCellStyleEnum
    {
        /// <summary>
        /// The cell is under something being dragged that would land on it.
        /// </summary>
        DragFeedback
    }
}
