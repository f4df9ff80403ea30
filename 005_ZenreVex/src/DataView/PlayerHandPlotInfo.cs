using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A player of the hand as the hand plot header shows him: seat, stack and, when known, VPIP
    /// and PFR.
    /// </summary>
    public class PlayerHandPlotInfo
    {
        public string Nickname;
        public Positions Position;
        public bool IsHero;
        public double Stacksize;
        public double StacksizeInBb;
        public double Vpip;
        public double Pfr;
        public string PocketCards;
    }
}
