using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Tournament details as read from a hand history header. BuyIn includes the bounty when the
    /// tournament has one; Rake is the fee on top.
    /// </summary>
    public class TournamentInfoParsed
    {
        public long? TournamentId { get; set; }
        public double? BuyIn { get; set; }
        public double? Rake { get; set; }
        public double? Bounty { get; set; }
        public bool HasBounty { get; set; }
        public Currencies? Currency { get; set; }
        public bool IsShootout { get; set; }
        public bool IsSpinNGo { get; set; }
        public bool IsDoubleOrNothing { get; set; }
        public TournamentSpeedTypes SpeedType { get; set; }
        public string UniqueTournamentName { get; set; }

        public double BuyInWithRake => (BuyIn ?? 0) + (Rake ?? 0);
    }
}
