using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// How one bet sizing option of a filter went in a hand: whether the player's action had the
    /// option's size (Case) and whether that size was possible for it (Opp).
    /// </summary>
    public class BetSizingCheckData
    {
        public BetSizingOption BetSizingOption;

        /// <summary>
        /// Short id of the option; stats are counted per id.
        /// </summary>
        public int Id;

        public bool Case;
        public bool Opp;
    }
}
