namespace CalsaLiaLive
{
    /// <summary>
    /// One event of a live hand: a deal, an action, shown cards or the summary.
    /// </summary>
    public interface ILiveAction
    {
    }
}
