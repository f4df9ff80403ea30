/*
 * Judges whether an Omaha hand plays as high cards, and records its best pocket card and its
 * overcards against the board's top rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex;

public class OvercardsEvalutateOmaha
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static HighCardEvalRes Evaluate(List<Card> pocketCards, List<Card> boardsCards, PokerHand pokerHand)
    {
        return MainEvalutor();

        HighCardEvalRes MainEvalutor()
        {
            var overcardsEvalRes = new HighCardEvalRes();

            var contributedCards = pocketCards.Intersect(pokerHand.Cards).ToList();
            // Omaha hands use exactly two pocket cards, so any other count here is rejected.
            if (contributedCards.Count != 2)
            {
                throw new InvalidOperationException($"Pocket cards count in hand combination can't be {contributedCards.Count}");
            }
            // Hands above trips, two pairs and a pocket pair all return the empty result.
            if (pokerHand.Type > PokerHands.ThreeOfAKind || PairEvaluateOmaha.IsPair(contributedCards) || pokerHand.Type == PokerHands.TwoPairs)
            {
                return overcardsEvalRes;
            }
            var boardCards = boardsCards.Intersect(pokerHand.Cards).ToList();
            // The top rank comes from the whole board, not just the board cards used in the made
            // hand.
            var maxBoardValue = boardsCards.Max(c => c.Rank);
            if (pokerHand.Type == PokerHands.ThreeOfAKind)
            {
                // Trips count as high cards only when the board cards in the hand make the trips.
                if (PairEvaluateOmaha.IsTrips(boardCards))
                {
                    overcardsEvalRes.IsHighCard = true;
                }
                else
                {
                    return overcardsEvalRes;
                }
            }
            // A high-card hand, or a pair made only by the board, is judged as high cards too.
            if (pokerHand.Type == PokerHands.HighCard || pokerHand.Type == PokerHands.Pair && PairEvaluate.HasPairedCards(boardCards))
                overcardsEvalRes.IsHighCard = true;
            // A pair that uses a pocket card also gets here; IsHighCard stays false, yet the high
            // card and overcards are still filled.
            overcardsEvalRes.HighCard = contributedCards.WithMaxValue(x => x.Rank);
            HightCardEvaluate.EvaluateOvercards(maxBoardValue, contributedCards, overcardsEvalRes);
            return overcardsEvalRes;
        }
    }
}
