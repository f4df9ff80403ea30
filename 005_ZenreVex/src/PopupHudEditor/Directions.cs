namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Side of an item that is dragged while resizing.
    /// </summary>
    public enum Directions
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
