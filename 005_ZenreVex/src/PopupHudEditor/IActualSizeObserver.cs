namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A view model told the size its view was actually laid out with.
    /// </summary>
    public interface IActualSizeObserver
    {
        double ActualWidth { get; set; }

        double ActualHeight { get; set; }
    }
}
