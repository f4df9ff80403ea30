namespace CalsaLiaLive
{
    /// <summary>
    /// Result of the hand for one seat. Amounts stay null while unknown.
    /// </summary>
    public class SummaryPlayerInfoLive
    {
        public int SeatNmb;
        public double? PotWon;
        public double? ReturnedBet;
        public double? AmountWon;
        public string ShownCards;

        public override string ToString()
        {
            return $"Seat {SeatNmb}: PotWon={PotWon} ReturnedBet={ReturnedBet} AmountWon={AmountWon}{(ShownCards != null ? $" [{ShownCards}]" : null)}";
        }
    }
}
