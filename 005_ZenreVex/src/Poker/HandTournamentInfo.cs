using ZenreVex.ParseAndProcess;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Tournament details of one hand. BuyIn includes the bounty when the tournament has one;
    /// Rake is the fee on top.
    /// </summary>
    public class HandTournamentInfo
    {
        public long TournamentId { get; set; }
        public double BuyIn { get; set; }
        public double Rake { get; set; }
        public double? Bounty { get; set; }
        public bool HasBounty { get; set; }
        public Currencies Currency { get; set; }
        public bool IsShootout { get; set; }
        public bool IsSpinNGo { get; set; }
        public bool IsDoubleOrNothing { get; set; }
        public TournamentSpeedTypes SpeedType { get; set; }
        public string UniqueTournamentName { get; set; }
        public int TableSize { get; set; }

        public double BuyInWithRake => BuyIn + Rake;

        public double BuyInWithoutBounty => BuyIn - (Bounty ?? 0);

        /// <summary>
        /// Null for a cash hand, where nothing was parsed.
        /// </summary>
        public static HandTournamentInfo FromParsedData(TournamentInfoParsed data, int? tableSize)
        {
            if (data == null)
                return null;

            return new HandTournamentInfo
            {
                TournamentId = data.TournamentId ?? 0,
                BuyIn = data.BuyIn ?? 0,
                Rake = data.Rake ?? 0,
                Bounty = data.Bounty,
                HasBounty = data.HasBounty,
                // A buy-in without a currency sign is taken as dollars.
                Currency = data.Currency ?? Currencies.Dollar,
                IsShootout = data.IsShootout,
                IsSpinNGo = data.IsSpinNGo,
                IsDoubleOrNothing = data.IsDoubleOrNothing,
                SpeedType = data.SpeedType,
                UniqueTournamentName = data.UniqueTournamentName,
                TableSize = tableSize ?? 0
            };
        }
    }
}
