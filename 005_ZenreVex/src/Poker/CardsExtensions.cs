/*
 * Extension helpers that answer simple questions about groups of cards (suit counts, pairs,
 * distinct ranks) and convert them to strings, a combined bit mask, or the leading board cards.
 * Each method reads its input independently and shares no state. Several methods copy the input
 * into a list first so that it is enumerated only once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    using global::Common;

    /// <summary>
    /// Card extension methods
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
    public static class CardsExtensions
    {
        /// <summary>
        /// Checks that enumeration contains a certain suit number
        /// </summary>
        /// <param name="en">enumeration</param>
        /// <param name="nmb">suit number</param>
        /// <returns>true if enumeration contains nnb number of the same suit and fase otherwise</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsSuitNmb(this IEnumerable<Card> en, int nmb)
        {
            int clubCount = 0;
            int diamondCount = 0;
            int heartCount = 0;
            int spadeCount = 0;

            foreach (Card card in en)
            {
                switch (card.Suit)
                {
                    case Suits.Spades:
                        spadeCount++;
                        break;
                    case Suits.Hearts:
                        heartCount++;
                        break;
                    case Suits.Clubs:
                        clubCount++;
                        break;
                    case Suits.Diamonds:
                        diamondCount++;
                        break;
                }
            }

            return clubCount == nmb || diamondCount == nmb || heartCount == nmb || spadeCount == nmb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSuitStr(this IEnumerable<Card> cards)
        {
            // Suit abbreviations are sorted before they are joined, so the result does not depend
            // on the order of the cards.
            return cards.SortAndAggregateToStr(card => card.Suit.ToAbbreviation());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPair(this List<Card> listCards)
        {
            // True only for exactly two cards of the same rank; any other count returns false.
            if (listCards.Count != 2)
                return false;

            return (listCards[0].Rank == listCards[1].Rank);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSuit(this List<Card> listCards)
        {
            // Has no count check: it compares only the first two cards and needs at least two in
            // the list.
            return (listCards[0].Suit == listCards[1].Suit);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AllCardsDifferent(this IEnumerable<Card> cards)
        {
            var list = cards.ToList();
            // Compares ranks only, so two cards of equal rank but different suit count as
            // duplicates; an empty input returns true.
            return list.Select(card => card.Rank).Distinct().Count() == list.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsCardNumber(this IEnumerable<Card> cards, int nmb)
        {
            return cards.FirstOrDefault(c => c.Rank == nmb) != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Card> SelectDistictCards(this IEnumerable<Card> cards)
        {
            var list = cards.ToList();
            // Yields one card per rank, taking the first card of that rank in the copied list. The
            // projection runs lazily, but over the snapshot taken here.
            return list.Select(card => card.Rank).Distinct().Select(n => list.First(c => c.Rank == n));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<int> GetCardValuesSorted(this IEnumerable<Card> cards)
        {
            // Ranks are listed from high to low with duplicates kept, so a pair of eights appears
            // twice.
            return cards.OrderByDescending(card => card.Rank).Select(card => card.Rank);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ulong ToHoldemHandCardsMask(this IEnumerable<Card> cards)
        {
            if (cards == null)
                return 0;

            // ORs together each card's mask, so a repeated card leaves the mask unchanged; a null
            // input gives 0.
            ulong mask = 0;
            foreach (var card in cards)
            {
                mask |= PokerHandEvaluator.ToHoldemHandCardMask(card);
            }

            return mask;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToCardsString(this IEnumerable<Card> cards)
        {
            return cards.AggregateToStr(x => x.Abbreviation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Card> FlopCards(this IEnumerable<Card> cards)
        {
            // The first three cards are treated as the flop; a shorter input simply yields fewer
            // cards.
            return cards.Take(3);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Card> TurnCards(this IEnumerable<Card> cards)
        {
            // The first four cards cover the flop plus the turn.
            return cards.Take(4);
        }
    }
}
