namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Marks cell content that is shown even where the room prohibits showing statistics.
    /// </summary>
    public interface IShoudBeShownIfStatisticsProhibited
    {
    }
}
