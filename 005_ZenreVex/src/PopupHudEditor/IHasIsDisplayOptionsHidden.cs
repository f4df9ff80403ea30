namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An item whose display options are locked (hidden from the properties panel).
    /// </summary>
    public interface IHasIsDisplayOptionsHidden
    {
        bool IsDisplayOptionsHidden { get; set; }
    }
}
