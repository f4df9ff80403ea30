using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One seated player as read from a hand history. Nullable fields stay null when the text
    /// does not say.
    /// </summary>
    public class PlayerParsedData
    {
        public string Nickname { get; set; }
        public int SeatNmb { get; set; }
        public double Stacksize { get; set; }
        public bool? IsSittingOut { get; set; }
        public bool IsHero { get; set; }
        public IPocketCards PocketCards { get; set; }

        public bool? PostedSmallBlind { get; set; }
        public bool? PostedBigBlind { get; set; }
        public bool? PostedSmallBlindOutOfQueue { get; set; }
        public bool? PostedBigBlindOutOfQueue { get; set; }
        public bool PostedStraddle { get; set; }

        public double? ReturnedBet { get; set; }

        /// <summary>
        /// Starts at 0 because parsers add each collected amount to it.
        /// </summary>
        public double? PotWonAtSd { get; set; } = 0;

        /// <summary>
        /// Net result of the hand when the room writes it (e.g. "Wins:" / "Loses:").
        /// </summary>
        public double? AmountWon { get; set; }

        public PlayerTournamentInfoParsed TournamentInfo { get; set; } = new PlayerTournamentInfoParsed();

        public override string ToString()
        {
            return Nickname;
        }
    }
}
