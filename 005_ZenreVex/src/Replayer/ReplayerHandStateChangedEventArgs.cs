namespace ZenreVex.Replayer
{
    /// <summary>
    /// A replayer hand moved from one state to another: the state left (null when there was
    /// none), the state entered, and whether the move went forward through the hand.
    /// </summary>
    public class ReplayerHandStateChangedEventArgs
    {
        public ReplayerHandStateChangedEventArgs(ReplayerHandState oldState, ReplayerHandState newState, bool isForward)
        {
            OldState = oldState;
            NewState = newState;
            IsForward = isForward;
        }

        public ReplayerHandState OldState { get; }

        public ReplayerHandState NewState { get; }

        public bool IsForward { get; }
    }
}
