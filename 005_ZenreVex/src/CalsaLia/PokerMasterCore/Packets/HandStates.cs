namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// Stage of a PokerMaster hand, in the order the stages follow each other.
    /// </summary>
    public enum HandStates
    {
        /// <summary>The table waits for a hand to start.</summary>
        Ready,
        /// <summary>A hand begins: seats, dealer and blinds are assigned, nothing is posted yet.</summary>
        NewBetting,
        /// <summary>Antes and blinds are posted, pocket cards are dealt and preflop betting runs.</summary>
        Preflop,
        /// <summary>Betting on the flop, turn or river.</summary>
        Betting,
        Showdown,
        GameOver,
        HAND_ROUND_END_DURATION,
        HAND_COMPLETE_DURATION
    }
}
