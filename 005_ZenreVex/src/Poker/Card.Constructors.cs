using System;

namespace ZenreVex.Poker
{
    public partial class Card
    {
        /// <summary>
        /// The card as text, e.g. "Ah" (same as Abbreviation).
        /// </summary>
        public string Value => Abbreviation;

        /// <summary>
        /// Builds a card from its two-character abbreviation, e.g. "Ah" or "Tc": an upper-case
        /// rank (T for ten) and a lower-case suit.
        /// </summary>
        public Card(string abbreviation)
            : this(abbreviation[0].ToCardRank(), abbreviation[1].ToCardSuit(), abbreviation[0], abbreviation[1])
        {
        }

        /// <summary>
        /// Builds a card whose rank and suit are already read from the two characters.
        /// </summary>
        public Card(int rank, Suits suit, char rankChar, char suitChar)
        {
            if (rank < 2 || rank > 14)
                throw new ArgumentException(string.Format("Invalid card rank '{0}'", rankChar));

            Rank = rank;
            Suit = suit;
            Mask = PokerHandEvaluator.GetHoldemHandCardNum(rank, suit);
            RankAbbreviation = rankChar.ToString();
            Abbreviation = RankAbbreviation + suitChar;
        }
    }
}
