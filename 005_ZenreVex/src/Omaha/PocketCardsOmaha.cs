/*
 * Wraps four Omaha hole cards and sorts them in descending Card order on every creation path, so
 * the same four cards always give the same Cards order and abbreviation string. Each factory
 * builds a new sorted list and passes it to the private constructor, which derives
 * AbbreviationAhJs once from the cards' abbreviations; ToString returns that stored text.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Omaha
{
    public class PocketCardsOmaha : IPocketCards
    {
        public string AbbreviationAhJs { get; private set; }
        public List<Card> Cards { get; private set; }

        #region Constructor

        /// <summary>
        /// Do not call constructor directly, use FromCards
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PocketCardsOmaha(List<Card> cards)
        {
            // This check runs only in debug builds, and the List and string factories pass any
            // count through unchecked.
            Debug.Assert(cards.Count == 4);

            AbbreviationAhJs = cards.AggregateToStr(x => x.Abbreviation);
            Cards = cards;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PocketCardsOmaha FromCards(params Card[] cards)
        {
            // Only this overload rejects a count other than four, with InvalidOperationException.
            if (cards.Length != 4)
            {
                throw new System.InvalidOperationException("Invalid pocket cards count for omaha");
            }

            return new PocketCardsOmaha(cards.OrderByDescending(x => x).ToList());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PocketCardsOmaha FromCards(List<Card> cards)
        {
            return new PocketCardsOmaha(cards.OrderByDescending(x => x).ToList());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PocketCardsOmaha FromCardsString(string cardsString)
        {
            // The text is trimmed, stripped of spaces and parsed by ReadCards before it is sorted.
            return new PocketCardsOmaha(cardsString.Trim().RemoveSpaces().ReadCards().OrderByDescending(x => x).ToList());
        }

        #endregion Constructor


        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return AbbreviationAhJs;
        }

        #endregion Methods
    }
}
