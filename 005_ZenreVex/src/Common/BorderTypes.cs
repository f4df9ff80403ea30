namespace ZenreVex.Common
{
    /// <summary>
    /// Which edges of a cell or of a selection of cells get a border.
    /// </summary>
    public enum BorderTypes
    {
        Outer,
        All,
        Inner,
        TopOnly,
        BottomOnly,
        LeftOnly,
        RightOnly,
        NoBoder
    }
}
