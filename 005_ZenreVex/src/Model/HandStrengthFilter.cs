using System;
using System.Linq;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.DataView;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The hand conditions of a filter: the preflop hands allowed (PreflopRange, one flag per
    /// each of the 169 preflop cells) and the hand strength expression (Card) checked on the
    /// board.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class HandStrengthFilter
    {
        [ProtoMember(1)]
        public HandStrengthCard Card = new HandStrengthCard();

        [ProtoMember(2)]
        public bool[] PreflopRange;

        /// <summary>
        /// All preflop hands are allowed; PreflopRange is then not consulted.
        /// </summary>
        [ProtoMember(3, IsRequired = true)]
        public bool IsFullPreflopRange = true;

        /// <summary>
        /// The card holds at least one condition.
        /// </summary>
        public bool ContainsHandStrengthConditions => Card != null && !Card.IsEmpty;

        public bool IsDefault()
        {
            return IsFullPreflopRange && !ContainsHandStrengthConditions;
        }

        /// <summary>
        /// The conditions are checked on the board cards, so the player's hand must be known
        /// with a board.
        /// </summary>
        public bool DependsOnBoard()
        {
            return ContainsHandStrengthConditions;
        }

        /// <summary>
        /// The preflop range narrows the player's hole cards.
        /// </summary>
        public bool DependsOnHoleCardsPS()
        {
            return !IsFullPreflopRange && PreflopRange != null;
        }

        /// <summary>
        /// Both allow the same preflop hands and hold the same hand strength conditions.
        /// </summary>
        public bool Alternative(HandStrengthFilter other)
        {
            if (other == null)
                return false;

            bool samePreflop = IsFullPreflopRange == other.IsFullPreflopRange
                && (IsFullPreflopRange || (PreflopRange ?? new bool[0]).SequenceEqual(other.PreflopRange ?? new bool[0]));

            bool sameCard = ContainsHandStrengthConditions == other.ContainsHandStrengthConditions
                && (!ContainsHandStrengthConditions || Card.HasSameConditions(other.Card));

            return samePreflop && sameCard;
        }

        /// <summary>
        /// Text for the filter description: the size of the preflop range and the hand strength
        /// expression.
        /// </summary>
        public TextBlock GetDescriptionView()
        {
            var conf = ConfigFilterDescription.I;
            var textBlock = new TextBlock { TextWrapping = System.Windows.TextWrapping.Wrap };

            if (!IsFullPreflopRange && PreflopRange != null)
            {
                textBlock.Inlines.Add(new System.Windows.Documents.Run(string.Format("Preflop: {0}/{1}", PreflopRange.Count(x => x), PreflopRange.Length)).WithFontOptions(conf.DetailsFont));
            }

            if (ContainsHandStrengthConditions)
            {
                if (textBlock.Inlines.Count > 0)
                    textBlock.Inlines.Add(new System.Windows.Documents.LineBreak());

                textBlock.Inlines.Add(new System.Windows.Documents.Run(Card.GetDescription()).WithFontOptions(conf.DetailsFont));
            }

            return textBlock;
        }
    }
}
