namespace ZenreVex.Replayer
{
    /// <summary>
    /// Whether the replayer's hand list has a hand before or after the selected one.
    /// </summary>
    public interface IReplayerHandListNavigationStateProvider
    {
        bool IsNextHandAvailable { get; }

        bool IsPreviousHandAvailable { get; }
    }
}
