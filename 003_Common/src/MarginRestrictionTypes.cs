namespace Common
{
    /// <summary>
    /// How MovingHelper keeps a dragged element's margin in bounds: None leaves it free, LeftTop
    /// keeps the left and top margins from going below zero.
    /// </summary>
    public enum MarginRestrictionTypes
    {
        None,
        LeftTop
    }
}
