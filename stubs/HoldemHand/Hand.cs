// Stand-in for the HoldemHand poker hand evaluator library (HandEvaluator.dll): card masks, hand parsing, 0-7 card hand values and random boards.
using System;
using System.Collections.Generic;

namespace HoldemHand
{
    /// <summary>
    /// Cards are bits of a 52-bit mask: bit = rank index + 13 * suit index, with rank index 0 for
    /// the deuce up to 12 for the ace and suits in the order clubs, diamonds, hearts, spades.
    /// A hand value is (hand type &lt;&lt; 24) | five 4-bit rank indexes (the deciding ranks,
    /// most important first), so a higher value is a stronger hand and equal hands get equal
    /// values.
    /// </summary>
    public class Hand
    {
        public enum HandTypes
        {
            HighCard = 0,
            Pair = 1,
            TwoPair = 2,
            Trips = 3,
            Straight = 4,
            Flush = 5,
            FullHouse = 6,
            FourOfAKind = 7,
            StraightFlush = 8
        }

        public const int NumberOfCards = 52;

        private const int HandTypeShift = 24;
        private const int TopCardShift = 16;
        private const int SecondCardShift = 12;
        private const int ThirdCardShift = 8;
        private const int FourthCardShift = 4;
        private const uint CardMask = 0x0F;

        private const string Ranks = "23456789TJQKA";
        private const string Suits = "cdhs";

        /// <summary>
        /// Value of the best hand that can be made of the cards (any count; up to five of them
        /// decide). With fewer than five cards only pairs, trips and quads count.
        /// </summary>
        public static uint Evaluate(ulong cards)
        {
            var suitRanks = new uint[4];
            for (int s = 0; s < 4; s++)
                suitRanks[s] = (uint)((cards >> (13 * s)) & 0x1FFF);

            var rankCounts = new int[13];
            uint allRanks = 0;
            for (int s = 0; s < 4; s++)
            {
                allRanks |= suitRanks[s];
                for (int r = 0; r < 13; r++)
                {
                    if ((suitRanks[s] & (1u << r)) != 0)
                        rankCounts[r]++;
                }
            }

            // Straight flush and flush: a suit holding five or more cards.
            for (int s = 0; s < 4; s++)
            {
                if (BitCount(suitRanks[s]) < 5)
                    continue;

                int straightFlushTop = StraightTop(suitRanks[s]);
                if (straightFlushTop >= 0)
                    return MakeValue(HandTypes.StraightFlush, straightFlushTop);

                return MakeValue(HandTypes.Flush, HighestRanks(suitRanks[s], 5));
            }

            int quads = -1, trips = -1, pair1 = -1, pair2 = -1;
            for (int r = 12; r >= 0; r--)
            {
                if (rankCounts[r] >= 4 && quads < 0)
                    quads = r;
                else if (rankCounts[r] == 3 && trips < 0)
                    trips = r;
                else if (rankCounts[r] >= 2)
                {
                    // A second set of trips counts as the pair of a full house.
                    if (pair1 < 0)
                        pair1 = r;
                    else if (pair2 < 0)
                        pair2 = r;
                }
            }

            if (quads >= 0)
                return MakeValue(HandTypes.FourOfAKind, Prepend(quads, HighestRanks(allRanks & ~(1u << quads), 1)));

            if (trips >= 0 && pair1 >= 0)
                return MakeValue(HandTypes.FullHouse, trips, pair1);

            int straightTop = StraightTop(allRanks);
            if (straightTop >= 0)
                return MakeValue(HandTypes.Straight, straightTop);

            if (trips >= 0)
                return MakeValue(HandTypes.Trips, Prepend(trips, HighestRanks(allRanks & ~(1u << trips), 2)));

            if (pair1 >= 0 && pair2 >= 0)
            {
                var kicker = HighestRanks(allRanks & ~(1u << pair1) & ~(1u << pair2), 1);
                return MakeValue(HandTypes.TwoPair, Prepend(pair1, Prepend(pair2, kicker)));
            }

            if (pair1 >= 0)
                return MakeValue(HandTypes.Pair, Prepend(pair1, HighestRanks(allRanks & ~(1u << pair1), 3)));

            return MakeValue(HandTypes.HighCard, HighestRanks(allRanks, 5));
        }

        /// <summary>
        /// Type of the best hand that can be made of the cards.
        /// </summary>
        public static HandTypes EvaluateType(ulong cards)
        {
            return (HandTypes)HandType(Evaluate(cards));
        }

        /// <summary>
        /// Same as Evaluate(cards); the card count is the number of bits set in the mask.
        /// </summary>
        public static uint Evaluate(ulong cards, int numberOfCards)
        {
            return Evaluate(cards);
        }

        /// <summary>
        /// Reads cards such as "Ah Kd", "ah kd" or "AhKd2c" (rank 2-9, T, J, Q, K, A; suit c, d,
        /// h, s; either case; spaces optional) into a card mask.
        /// </summary>
        public static ulong ParseHand(string hand)
        {
            int cards = 0;
            return ParseHand(hand, ref cards);
        }

        /// <summary>
        /// Like ParseHand(hand); cards is set to the number of cards read.
        /// </summary>
        public static ulong ParseHand(string hand, ref int cards)
        {
            if (hand == null)
                throw new ArgumentNullException(nameof(hand));

            ulong mask = 0;
            cards = 0;
            int i = 0;
            while (i < hand.Length)
            {
                if (char.IsWhiteSpace(hand[i]))
                {
                    i++;
                    continue;
                }

                if (i + 1 >= hand.Length)
                    throw new ArgumentException($"Can't parse hand \"{hand}\"");

                int rank = Ranks.IndexOf(char.ToUpperInvariant(hand[i]));
                int suit = Suits.IndexOf(char.ToLowerInvariant(hand[i + 1]));
                if (rank < 0 || suit < 0)
                    throw new ArgumentException($"Can't parse hand \"{hand}\"");

                ulong card = 1UL << (rank + 13 * suit);
                if ((mask & card) == 0)
                    cards++;
                mask |= card;
                i += 2;
            }

            return mask;
        }

        /// <summary>
        /// Hand type of a hand value, as the number of a HandTypes member.
        /// </summary>
        public static uint HandType(uint handValue)
        {
            return handValue >> HandTypeShift;
        }

        /// <summary>
        /// Rank index (0 = deuce .. 12 = ace) of the most important card of a hand value: the
        /// quads, trips, higher pair or pair rank, the top of a straight, or the highest card.
        /// </summary>
        public static uint TopCard(uint handValue)
        {
            return (handValue >> TopCardShift) & CardMask;
        }

        public static uint SECOND_CARD(uint handValue)
        {
            return (handValue >> SecondCardShift) & CardMask;
        }

        public static uint THIRD_CARD(uint handValue)
        {
            return (handValue >> ThirdCardShift) & CardMask;
        }

        public static uint FOURTH_CARD(uint handValue)
        {
            return (handValue >> FourthCardShift) & CardMask;
        }

        public static uint FIFTH_CARD(uint handValue)
        {
            return handValue & CardMask;
        }

        /// <summary>
        /// Yields count random hands of numberOfCards cards, each holding every shared card plus
        /// random cards that are neither shared nor dead.
        /// </summary>
        public static IEnumerable<ulong> RandomHands(ulong shared, ulong dead, int numberOfCards, int count)
        {
            var random = new Random();
            int sharedCount = BitCount(shared);
            ulong used = shared | dead;
            if (52 - BitCount(used) < numberOfCards - sharedCount)
                throw new ArgumentException("Not enough cards left to deal the hands");

            for (int i = 0; i < count; i++)
            {
                ulong hand = shared;
                ulong taken = used;
                for (int n = sharedCount; n < numberOfCards; n++)
                {
                    ulong card;
                    do
                    {
                        card = 1UL << random.Next(NumberOfCards);
                    }
                    while ((taken & card) != 0);

                    taken |= card;
                    hand |= card;
                }

                yield return hand;
            }
        }

        private static int BitCount(ulong mask)
        {
            int count = 0;
            while (mask != 0)
            {
                mask &= mask - 1;
                count++;
            }
            return count;
        }

        /// <summary>
        /// Rank index of the highest card of the best straight in a 13-bit rank mask (3 for the
        /// wheel A-2-3-4-5), or -1 when there is none.
        /// </summary>
        private static int StraightTop(uint ranks)
        {
            for (int top = 12; top >= 3; top--)
            {
                bool straight = true;
                for (int r = top; r > top - 5; r--)
                {
                    // Below the deuce comes the ace.
                    int bit = r < 0 ? 12 : r;
                    if ((ranks & (1u << bit)) == 0)
                    {
                        straight = false;
                        break;
                    }
                }

                if (straight)
                    return top;
            }

            return -1;
        }

        /// <summary>
        /// Up to count rank indexes of a rank mask, highest first.
        /// </summary>
        private static List<int> HighestRanks(uint ranks, int count)
        {
            var result = new List<int>();
            for (int r = 12; r >= 0 && result.Count < count; r--)
            {
                if ((ranks & (1u << r)) != 0)
                    result.Add(r);
            }
            return result;
        }

        private static List<int> Prepend(int rank, List<int> ranks)
        {
            ranks.Insert(0, rank);
            return ranks;
        }

        private static uint MakeValue(HandTypes type, params int[] ranks)
        {
            return MakeValue(type, new List<int>(ranks));
        }

        private static uint MakeValue(HandTypes type, List<int> ranks)
        {
            uint value = (uint)type << HandTypeShift;
            int[] shifts = { TopCardShift, SecondCardShift, ThirdCardShift, FourthCardShift, 0 };
            for (int i = 0; i < ranks.Count && i < shifts.Length; i++)
                value |= (uint)ranks[i] << shifts[i];
            return value;
        }
    }
}
