namespace CalsaLiaLive
{
    /// <summary>
    /// A seated player at the start of a live hand. PocketCards is two characters per card, or
    /// null while unknown.
    /// </summary>
    public class PlayerSeatInfoLive
    {
        public int SeatNmb;
        public string Nickname;
        public double Stacksize;
        public bool IsDealer;
        public bool PostedSmallBlind;
        public bool PostedBigBlind;
        public bool PostedSmallBlindOutOfQueue;
        public bool PostedBigBlindOutOfQueue;
        public bool PostedStraddle;
        public bool IsHero;
        public string PocketCards;

        public override string ToString()
        {
            return $"Seat {SeatNmb}: {Nickname} ({Stacksize})";
        }
    }
}
