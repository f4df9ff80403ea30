namespace CalsaLiaLive
{
    /// <summary>
    /// Pocket cards shown by the player on a seat, two characters per card, e.g. "AhJs".
    /// </summary>
    public class ShowedCardsLive : ILiveAction
    {
        public int SeatNmb;
        public string PoketCards;

        public override string ToString()
        {
            return $"Seat {SeatNmb} [{PoketCards}]";
        }
    }
}
