using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A hand strength expression: cells (conditions), operators and nested cards (brackets) in
    /// the order they are written, e.g. cell, And, card(cell, Or, cell).
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class HandStrengthCard : ProtoObject
    {
        [ProtoMember(1)]
        public List<ProtoObject> Items = new List<ProtoObject>();

        /// <summary>
        /// Cells of this card and of its nested cards.
        /// </summary>
        public IEnumerable<HandStrengthCardCell> GetAllCells()
        {
            foreach (var item in Items)
            {
                if (item is HandStrengthCardCell cell)
                {
                    yield return cell;
                }
                else if (item is HandStrengthCard card)
                {
                    foreach (var innerCell in card.GetAllCells())
                        yield return innerCell;
                }
            }
        }

        /// <summary>
        /// No cell holds a condition.
        /// </summary>
        public bool IsEmpty => GetAllCells().All(x => x.IsEmpty);

        /// <summary>
        /// Latest street any cell has a condition on; null when there is none.
        /// </summary>
        public Streets? LastStreet()
        {
            Streets? last = null;
            foreach (var street in GetAllCells().Select(x => x.LastStreet()).Where(x => x.HasValue))
            {
                if (!last.HasValue || street.Value > last.Value)
                    last = street;
            }

            return last;
        }

        /// <summary>
        /// Same items in the same order with the same conditions.
        /// </summary>
        public bool HasSameConditions(HandStrengthCard other)
        {
            if (other == null || other.Items.Count != Items.Count)
                return false;

            for (int i = 0; i < Items.Count; i++)
            {
                bool same;
                switch (Items[i])
                {
                    case HandStrengthCardCell cell:
                        same = cell.HasSameConditions(other.Items[i] as HandStrengthCardCell);
                        break;
                    case HandStrengthCardOperator op:
                        same = other.Items[i] is HandStrengthCardOperator otherOp && otherOp.Operator == op.Operator;
                        break;
                    case HandStrengthCard card:
                        same = card.HasSameConditions(other.Items[i] as HandStrengthCard);
                        break;
                    default:
                        same = false;
                        break;
                }

                if (!same)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Readable form, one condition per cell: "(Flop: Top pair) And (Turn board: ...)".
        /// </summary>
        public string GetDescription()
        {
            var sb = new StringBuilder();
            foreach (var item in Items)
            {
                if (sb.Length > 0)
                    sb.Append(' ');

                switch (item)
                {
                    case HandStrengthCardCell cell:
                        sb.Append('(').Append(GetCellDescription(cell)).Append(')');
                        break;
                    case HandStrengthCardOperator op:
                        sb.Append(op.Operator);
                        break;
                    case HandStrengthCard card:
                        sb.Append('(').Append(card.GetDescription()).Append(')');
                        break;
                }
            }

            return sb.ToString();
        }

        private static string GetCellDescription(HandStrengthCardCell cell)
        {
            var parts = new List<string>();
            AddPart(parts, ZenreVex.Properties.Poker.Flop, cell.FlopHandValueMask, HandValues.None);
            AddPart(parts, ZenreVex.Properties.Poker.Turn, cell.TurnHandValueMask, HandValues.None);
            AddPart(parts, ZenreVex.Properties.Poker.River, cell.RiverHandValueMask, HandValues.None);
            AddPart(parts, ZenreVex.Properties.Poker.Flop + " board", cell.FlopBoardMask, FlopBoard.None);
            AddPart(parts, ZenreVex.Properties.Poker.Turn + " board", cell.TurnBoardMask, TurnBoard.None);
            AddPart(parts, ZenreVex.Properties.Poker.River + " board", cell.RiverBoardMask, RiverBoard.None);

            return string.Join("; ", parts);
        }

        private static void AddPart<T>(List<string> parts, string title, T mask, T none) where T : struct, Enum
        {
            if (mask.Equals(none))
                return;

            var names = Enum.GetValues(typeof(T)).Cast<T>()
                .Where(x => !x.Equals(none) && mask.HasFlag(x))
                .Select(x => ZenreVex.Properties.HandStrengths.ResourceManager.GetString(x.ToString()) ?? x.ToString());

            parts.Add(title + ": " + string.Join(", ", names));
        }
    }
}
