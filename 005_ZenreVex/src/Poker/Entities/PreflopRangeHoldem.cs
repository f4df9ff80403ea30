using System.Linq;
using ProtoBuf;
using ZenreVex.DataView;

namespace ZenreVex.Poker.Entities
{
    /// <summary>
    /// A set of Hold'em starting hands: one flag per cell of the 13x13 preflop grid (169 cells,
    /// numbered as PocketCardsHoldem.GetPreflopCellNmb does). Protobuf field 1 is the stored
    /// form.
    /// </summary>
    [ProtoContract]
    public class PreflopRangeHoldem
    {
        public const int CellsCount = 169;

        [ProtoMember(1, OverwriteList = true)]
        public bool[] Range = new bool[CellsCount];

        public PreflopRangeHoldem()
        {
        }

        public PreflopRangeHoldem(bool[] range)
        {
            Range = range;
        }

        /// <summary>
        /// No cell is selected.
        /// </summary>
        public bool IsEmpty => Range == null || !Range.Any(x => x);

        /// <summary>
        /// Adds the starting hand of the cell to the range.
        /// </summary>
        public void AddHandNumber(int cellNmb)
        {
            Range[cellNmb] = true;
        }

        /// <summary>
        /// The selected cells as "AA,AKs,KQo", in cell order; empty for an empty range.
        /// </summary>
        public string ToRangeString()
        {
            return string.Join(",", Enumerable.Range(0, Range.Length).Where(i => Range[i]).Select(i => i.ToPreflopCellAbbr()));
        }

        public override bool Equals(object obj)
        {
            var other = obj as PreflopRangeHoldem;
            return other != null && PreflopRangeHelper.AreRangesEqual(Range, other.Range);
        }

        public override int GetHashCode()
        {
            // Only the 169 cells that Equals compares go into the hash.
            int hash = 0;
            for (int i = 0; Range != null && i < Range.Length && i < CellsCount; i++)
            {
                if (Range[i])
                    hash = hash * 31 + i + 1;
            }
            return hash;
        }
    }
}
