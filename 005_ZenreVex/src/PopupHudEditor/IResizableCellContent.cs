namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Marks cell content whose area inside its cell is resized by dragging (the postflop diagram).
    /// </summary>
    public interface IResizableCellContent
    {
    }
}
