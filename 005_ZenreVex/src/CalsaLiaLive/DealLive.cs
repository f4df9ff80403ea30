namespace CalsaLiaLive
{
    /// <summary>
    /// Dealing of a street. Board holds every board card up to this street, two characters per
    /// card, e.g. "AhKd2c7s" for the turn.
    /// </summary>
    public class DealLive : ILiveAction
    {
        public Street Street;
        public string Board;

        /// <summary>
        /// Cards dealt on this street only: three on the flop, one on the turn and river.
        /// </summary>
        public string StreetCards
        {
            get
            {
                if (Board == null)
                    return null;
                switch (Street)
                {
                    case Street.Flop:
                        return Board.Substring(0, 6);
                    case Street.Turn:
                        return Board.Substring(6, 2);
                    case Street.River:
                        return Board.Substring(8, 2);
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// The three flop cards.
        /// </summary>
        public string FlopBoard => Board?.Substring(0, 6);

        /// <summary>
        /// The flop and turn cards.
        /// </summary>
        public string TurnBoard => Board?.Substring(0, 8);

        public override string ToString()
        {
            return $"{Street} [{Board}]";
        }
    }
}
