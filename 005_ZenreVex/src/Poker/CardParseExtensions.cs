using System;
using System.Collections.Generic;
using ZenreVex.Omaha;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Reads cards from hand-history text: ranks 2-9, T, J, Q, K, A (upper case) and suits c, d,
    /// h, s (lower case), two characters a card.
    /// </summary>
    public static class CardParseExtensions
    {
        /// <summary>
        /// Rank number of a rank character (2..14, ace high), or 0 if the character is no rank.
        /// </summary>
        public static int ToCardRank(this char c)
        {
            switch (c)
            {
                case 'A': return 14;
                case 'K': return 13;
                case 'Q': return 12;
                case 'J': return 11;
                case 'T': return 10;
                default: return c >= '2' && c <= '9' ? c - '0' : 0;
            }
        }

        public static Suits? ToCardSuitOrNull(this char c)
        {
            switch (c)
            {
                case 'c': return Suits.Clubs;
                case 'd': return Suits.Diamonds;
                case 'h': return Suits.Hearts;
                case 's': return Suits.Spades;
                default: return null;
            }
        }

        public static Suits ToCardSuit(this char c)
        {
            var suit = c.ToCardSuitOrNull();
            if (suit == null)
                throw new ArgumentException(string.Format("Can't convert '{0}' to a card suit", c));
            return suit.Value;
        }

        /// <summary>
        /// Reads every card of a string such as "AhKd2c" or "Ah Kd 2c"; whitespace between cards
        /// is skipped. A null string gives null; text that is not cards throws.
        /// </summary>
        public static List<Card> ReadCards(this string cards)
        {
            if (cards == null)
                return null;

            var result = new List<Card>();
            int i = 0;
            while (i < cards.Length)
            {
                if (char.IsWhiteSpace(cards[i]))
                {
                    i++;
                    continue;
                }

                Card card;
                if (i + 1 >= cards.Length || !Card.TryParse(cards[i], cards[i + 1], out card))
                    throw new ArgumentException(string.Format("Can't read cards from \"{0}\"", cards));

                result.Add(card);
                i += 2;
            }

            return result;
        }

        /// <summary>
        /// Reads Hold'em (two cards, e.g. "AhJs") or Omaha (four cards) hole cards; any other
        /// text, null or empty gives null.
        /// </summary>
        public static IPocketCards TryParsePocketCards(this string cards)
        {
            if (string.IsNullOrEmpty(cards))
                return null;

            if (cards.Length == 4)
                return PocketCardsHoldem.TryParse(cards);

            if (cards.Length == 8)
            {
                var list = new List<Card>();
                for (int i = 0; i < 8; i += 2)
                {
                    Card card;
                    if (!Card.TryParse(cards[i], cards[i + 1], out card))
                        return null;
                    list.Add(card);
                }
                return PocketCardsOmaha.FromCards(list);
            }

            return null;
        }
    }
}
