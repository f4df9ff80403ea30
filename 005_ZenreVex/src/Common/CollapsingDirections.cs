namespace ZenreVex.Common
{
    /// <summary>
    /// The direction a collapsible panel folds in.
    /// </summary>
    public enum CollapsingDirections
    {
        LeftToRight,
        RightToLeft,
        DownToUp
    }
}
