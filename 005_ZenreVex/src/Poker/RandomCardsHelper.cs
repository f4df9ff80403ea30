/*
 * Draws random playing cards, either as Card objects or as 64-bit masks that use one bit per card
 * in the low 52 bits, with one Random instance per helper. Mask draws that honour a dead-card mask
 * repeat until the drawn bit is not dead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public class RandomCardsHelper
    {
        private Random Random = new Random();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Card RandomUnfilledCard()
        {
            // The upper bound is exclusive, so rnd is 1..52, one value for each of the 52 cards.
            var rnd = Random.Next(1, 53);
            // Rank runs 2..14 and suit 0..3: rnd 13 gives rank 2 and suit 0, and rnd 14 gives rank
            // 3 and suit 1.
            return Card.UnfilledCard((rnd % 13) + 2, (Suits)(((rnd - 1) / 13)));
        }

        /// <summary>
        /// Generate random cards masks not including deadcards mask.
        /// </summary>
        /// <param name="countToGenerate">How much pocket cards generate</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ulong[]> GenerateRandomCardsMasks(ulong deadCards, int cardsCount, int countToGenerate)
        {
            // The sequence is lazy, so each array is drawn only on enumeration. Every array is
            // drawn against the same deadCards, so a card can repeat between arrays but never
            // within one.
            for (int i = 0; i < countToGenerate; i++)
            {
                yield return GetRandomCardsMasks(deadCards, cardsCount);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong[] GetRandomCardsMasks(ulong deadCard, int count)
        {
            ulong[] result = new ulong[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = GetRandomCardMask(deadCard);
                // Adding each drawn bit to the local dead mask keeps the cards within one array
                // distinct. The caller's mask is unchanged because ulong is passed by value.
                deadCard |= result[i];
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong GetRandomCardMask(ulong deadCards)
        {
            ulong result;
            // Keeps redrawing until the chosen bit is not set in deadCards.
            do
            {
                result = 1ul << Random.Next(0, 52);
            }
            while ((deadCards & result) > 0);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong GetRandomCardMask()
        {
            return 1ul << Random.Next(0, 52);
        }
    }
}
