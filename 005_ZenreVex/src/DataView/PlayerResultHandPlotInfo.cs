namespace ZenreVex.DataView
{
    /// <summary>
    /// A player's result at the end of the hand; HandValue is set for a known holdem hand that
    /// reached a full board.
    /// </summary>
    public class PlayerResultHandPlotInfo
    {
        public string Nickname;
        public bool IsWinner;
        public double AmountWon;
        public string PocketCards;
        public HoldemHand.Hand.HandTypes? HandValue;

        public bool HasKnownCards => !string.IsNullOrEmpty(PocketCards);
    }
}
