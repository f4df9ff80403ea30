namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor item (a cell, a page item) with display options of its own.
    /// </summary>
    public interface IHasDisplayOptionsViewModel
    {
        DisplayOptionsViewModel DisplayOptions { get; }
    }
}
