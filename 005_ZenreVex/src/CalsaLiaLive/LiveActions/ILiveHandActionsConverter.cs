using ZenreVex.ParseAndProcess;

namespace CalsaLiaLive.LiveActions
{
    /// <summary>
    /// Builds a hand from the events of a live hand.
    /// </summary>
    public interface ILiveHandActionsConverter
    {
        Hand Convert(LiveHandActions liveHandActions);
    }
}
