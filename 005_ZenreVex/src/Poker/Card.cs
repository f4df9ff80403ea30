/*
 * Represents one playing card by rank and suit, and parses two-character text such as "Ah" into
 * cards. Suitless builds a rank-only placeholder whose abbreviation ends in "blind". UnfilledCard
 * sets rank, suit and an evaluator mask without any text. Equality, hashing and ordering look only
 * at Rank and Suit, so abbreviation and mask never affect set membership or sort order.
 */
using System;
using System.Linq;
using Common;
using JetBrains.Annotations;

namespace ZenreVex.Poker
{
    public partial class Card : IEquatable<Card>, IComparable<Card>
    {
        public int Rank { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
        public Suits Suit { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
        
        public ulong Mask { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
        public string Abbreviation { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
        public string RankAbbreviation { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Card() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Card Suitless(int rank)
        {
            // Only Rank and Abbreviation are set; Suit, Mask and RankAbbreviation keep their
            // defaults. Rank 5 gives "5blind", which IsBlind recognises by its length.
            return new Card { Rank = rank, Abbreviation = rank + "blind" };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Card UnfilledCard(int rank, Suits suit)
        {
            // Abbreviation and RankAbbreviation are left null here, so ToString returns null for
            // such a card. Mask comes from the evaluator for this rank and suit.
            return new Card { Rank = rank, Suit = suit, Mask = PokerHandEvaluator.GetHoldemHandCardNum(rank, suit) };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsBlind()
        {
            // Suitless placeholders are told apart by text length: their abbreviation is the rank
            // digits plus "blind", at least six characters, e.g. "2blind".
            return Abbreviation.Length > 3;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Card TryParse(string str)
        {
            // Returns null instead of false on any bad input. The text must be exactly two
            // characters, a rank character then a suit character, and str must not be null.
            if (str.Length != 2 || !str[0].IsCardRank() || !str[1].IsCardSuit())
            {
                return null;
            }
            return new Card(str);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return Abbreviation;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool TryParse(char firstChar, char secondChar, out Card card)
        {
            int rank = 0;
            Suits? suits = null;
            // Short-circuit order matters: the suit is converted only after ToCardRank returns a
            // non-zero rank, and zero marks an unknown rank character.
            if ((rank = firstChar.ToCardRank()) != 0 && (suits = secondChar.ToCardSuitOrNull()) != null)
            {
                card = new Card(rank, suits.Value, firstChar, secondChar);
                return true;
            }

            card = null;
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool TryParse([NotNull]string str, out Card card)
        {
            if (str.Length != 2)
            {
                card = null;
                return false;
            }

            // This overload checks against fixed sets rather than the char helpers: upper-case
            // rank letters and digits, lower-case suit letters. So "Ah" parses, while "ah" or "AH"
            // do not.
            string cardRank = "AKQJT98765432";
            string cardSuits = "shdc";
            if (cardRank.Contains(str[0].ToString()) && cardSuits.Contains(str[1].ToString()))
            {
                card = new Card(str);
                return true;
            }

            card = null;
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int CompareTo(Card other)
        {
            // Orders by Rank first and breaks ties with the suit's ToRank value; a null other
            // counts as lower than any card.
            if (ReferenceEquals(this, other))
            {
                return 0;
            }
            if (other == null)
            {
                return 1;
            }

            int cmp = Rank.CompareTo(other.Rank);
            if (cmp != 0)
            {
                return cmp;
            }

            return Suit.ToRank().CompareTo(other.Suit.ToRank());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Equals(Card other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Only Rank and Suit are compared, so an UnfilledCard equals a parsed card of the same
            // rank and suit even though it has no abbreviation.
            return Rank == other.Rank && Suit == other.Suit;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((Card)obj);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Uses the same two fields as Equals, so equal cards always hash alike. For example,
            // rank 14 contributes 14 * 397 = 5558 before the XOR with the suit value.
            return (Rank * 397) ^ (int)Suit;
        }
    }
}
