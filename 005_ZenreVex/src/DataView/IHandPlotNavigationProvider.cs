using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Steps through the hands of the list the hand plot was opened from.
    /// </summary>
    public interface IHandPlotNavigationProvider
    {
        Hand NextHand();

        Hand PreviousHand();

        bool HasNextHand();

        bool HasPreviousHand();
    }
}
