using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Takes the navigation's moves through the states of the replayed hand.
    /// </summary>
    public interface IReplayerHandNavigationObserver
    {
        void OnNextAction();

        void OnPreviousAction();

        void OnSwitchStreet(Streets street);

        void OnSkipToEnd();

        void OnReset();
    }
}
