namespace ZenreVex.Poker
{
    /// <summary>
    /// A named tournament with its own buy-in and rake in a currency.
    /// </summary>
    public class SpecialTournamentInfo
    {
        public SpecialTournamentInfo(string name, double buyIn, double rake, Currencies currency)
        {
            Name = name;
            BuyIn = buyIn;
            Rake = rake;
            Currency = currency;
        }

        public string Name { get; }
        public double BuyIn { get; }
        public double Rake { get; }
        public Currencies Currency { get; }
    }
}
