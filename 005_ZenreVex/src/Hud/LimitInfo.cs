namespace ZenreVex.Hud
{
    /// <summary>
    /// The stakes of a table as the licence limits see them: cash limit or no-limit with its big
    /// blind, or a tournament with its buy-in, both in cents.
    /// </summary>
    public class LimitInfo
    {
        public bool IsTourney;
        public bool IsLimitCash;
        public bool IsNoLimitCash;
        public int BuyInInCents;
        public int BbInCents;
    }
}
