using ZenreVex.DataView;

namespace ZenreVex.Poker.Entities
{
    /// <summary>
    /// One cell of the 13x13 Hold'em preflop grid, e.g. AKs.
    /// </summary>
    public class PreflopRangeCellHoldem
    {
        public PreflopRangeCellHoldem(int cellNmb)
        {
            CellNmb = cellNmb;
        }

        public int CellNmb { get; }

        public override string ToString()
        {
            return CellNmb.ToPreflopCellAbbr();
        }
    }
}
