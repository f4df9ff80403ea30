namespace ZenreVex.Replayer
{
    /// <summary>
    /// Takes the navigation's moves through the replayer's hand list.
    /// </summary>
    public interface IReplayerHandListNavigationObserver
    {
        void OnNextHand();

        void OnPreviousHand();
    }
}
