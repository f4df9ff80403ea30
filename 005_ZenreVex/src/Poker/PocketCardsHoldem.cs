/*
 * Models two hold'em hole cards, kept high card first, and derives two text forms: the exact
 * cards, such as "AhJs", and the rank class, such as "AJo", "AKs" or "QQ". Instances come from
 * four-character text, from FromCards, or from a list of exactly two cards. The list constructor
 * checks that list before Init orders the cards and builds both forms. The pair and suited tests
 * then feed GetPreflopCellNmb, which places the hand in a 13 by 13 starting-hand grid.
 */
using System;
using System.Collections.Generic;
using Common;
using JetBrains.Annotations;

namespace ZenreVex.Poker
{
    public partial class PocketCardsHoldem : IEquatable<string>, IPocketCards
    {
        public string AbbreviationAJo { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
        public string AbbreviationAhJs { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        public Card HighCard { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
        public Card LowCard { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        public List<Card> Cards { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PocketCardsHoldem TryParse(string abbreviationAhJs)
        {
            // Null or any length other than four yields null. Each two-character half is parsed
            // separately, and a bad half also yields null.
            if (abbreviationAhJs == null || abbreviationAhJs.Length != 4)
            {
                return null;
            }

            var firstCard = Card.TryParse(abbreviationAhJs.Substring(0, 2));
            var secondCard = Card.TryParse(abbreviationAhJs.Substring(2, 2));

            if (firstCard == null || secondCard == null)
            {
                return null;
            }

            return new PocketCardsHoldem(new[] { firstCard, secondCard });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PocketCardsHoldem([NotNull] List<Card> listCards)
        {
            if (listCards == null)
            {
                // [NotNull] is only an annotation, so a null list is caught here; a null list and
                // a wrong count both throw ArgumentException.
                throw new ArgumentException("listCards is null");
            }
            if (listCards.Count != 2)
            {
                throw new ArgumentException($"Invalid amount of cards in listCards. Expected 2 but was \"{listCards.Count}\"");
            }

            Init(listCards[0], listCards[1]);
        }

        [CanBeNull]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PocketCardsHoldem FromCards(params Card[] cards)
        {
            var list = new List<Card>();

            foreach (Card card in cards)
            {
                // Any null card yields null, but a wrong number of non-null cards still reaches
                // the constructor and throws.
                if (card == null)
                {
                    return null;
                }

                list.Add(card);
            }
            return new PocketCardsHoldem(list);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Init(Card firstCard, Card secondCard)
        {
            // With equal ranks the first argument becomes HighCard and the second LowCard, so a
            // pair still keeps two distinct cards.
            HighCard = firstCard.Rank >= secondCard.Rank ? firstCard : secondCard;
            LowCard = firstCard.Rank < secondCard.Rank ? firstCard : secondCard;

            AbbreviationAhJs = HighCard.Abbreviation + LowCard.Abbreviation;

            // Rank-class suffix: none for a pair ("QQ"), "s" when both suits match ("AKs"),
            // otherwise "o" ("AJo").
            if (HighCard.Rank == LowCard.Rank)
            {
                AbbreviationAJo = HighCard.RankAbbreviation + LowCard.RankAbbreviation;
            }
            else if (HighCard.Suit == LowCard.Suit)
            {
                AbbreviationAJo = HighCard.RankAbbreviation + LowCard.RankAbbreviation + "s";
            }
            else
            {
                AbbreviationAJo = HighCard.RankAbbreviation + LowCard.RankAbbreviation + "o";
            }

            // Cards lists high then low, whatever order the input had.
            Cards = new List<Card> { HighCard, LowCard };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsSuit()
        {
            return HighCard.Suit == LowCard.Suit;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsPair()
        {
            return HighCard.Rank == LowCard.Rank;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetPreflopCellNmb()
        {
            // Row-major index into a 13 by 13 grid with aces first. Pairs sit on the diagonal;
            // suited hands use the high card as row, offsuit hands the low card. With ace as 14:
            // AA gives 0, AKs gives 1, AKo gives 13 * 1 + 0 = 13, KK gives 14, and 22 gives 13 *
            // 12 + 12 = 168.
            if (this.IsPair())
            {
                var count = 14 - HighCard.Rank;
                return 13 * count + count;
            }

            if (this.IsSuit())
            {
                return 13 * (14 - HighCard.Rank) + 14 - LowCard.Rank;
            }

            return 13 * (14 - LowCard.Rank) + 14 - HighCard.Rank;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Equals([NotNull] string other)
        {
            // Accepts the exact cards in either order, so "AhJs" and "JsAh" both match; the
            // comparison is case-sensitive.
            return AbbreviationAhJs == other || LowCard.Abbreviation + HighCard.Abbreviation == other;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return AbbreviationAhJs;
        }
    }
}
