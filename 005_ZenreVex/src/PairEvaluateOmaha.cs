/*
 * Decides whether an Omaha made hand counts as the hero's own pair and, if so, fills a PairEvalRes
 * with its pair type and kicker index. Evaluate first splits the best hand's cards into the hero's
 * pocket cards and the board cards. It then accepts one of four cases: a plain pair, two pair with
 * a pocket pair, two pair where the pair beside the hero's comes from the board, or a board trips
 * with a pocket pair. Any other hand returns the default result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex;
public class PairEvaluateOmaha
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static PairEvalRes Evaluate(List<Card> pocketCards, List<Card> boardCards, PokerHand pokerHand)
    {
        var res = new PairEvalRes();
        // Any hand type whose numeric value is 4 or more returns the default result, unless it is
        // FullHouse, which may still be a pocket pair under board trips.
        if ((int)pokerHand.Type >= 4 && pokerHand.Type != PokerHands.FullHouse)
            return res;
        var pocketCardsInHand = pocketCards.Where(x => pokerHand.Cards.Contains(x)).ToList();
        // Exactly two pocket cards must sit in the hand; any other count throws.
        if (pocketCardsInHand.Count != 2)
            throw new InvalidOperationException(
                $"Pocket cards in hand value count can't be {pocketCardsInHand.Count}");
        var boardCardsInHand = boardCards.Where(x => pokerHand.Cards.Contains(x)).ToList();
        // True only when the board part holds a rank three times and the two pocket cards are
        // paired.
        var pocketTrips = IsTripsInHand(pocketCardsInHand, boardCardsInHand, pokerHand);
        var handPair = IsPair(pocketCardsInHand);
        var handTwoPair = pokerHand.Type == PokerHands.TwoPairs && handPair;
        // Requires unpaired pocket cards, so it never overlaps handTwoPair.
        var hasBoardPair = !handPair && pokerHand.Type == PokerHands.TwoPairs && PairEvaluate.HasPairedCards(boardCardsInHand);
        if (pokerHand.Type != PokerHands.Pair && !handTwoPair && !pocketTrips && !hasBoardPair)
        {
            return res;
        }

        // A pair made only by the board is not the hero's (his cards are then judged as high cards).
        if (pokerHand.Type == PokerHands.Pair && PairEvaluate.HasPairedCards(boardCardsInHand))
            return res;

        res.IsPair = true;
        if (handPair)
        {
            var trueHand =
                PokerHandEvaluator.Evaluate(
                    pocketCardsInHand.Union(boardCardsInHand.SelectDistictCards()).ToList());
            // Re-evaluating only the pocket pair plus the board cards lets PairType see the hero's
            // own pair.
            res.PairType = PairEvaluate.PairType(trueHand, boardCards, handPair);
            // A pocket pair has no kicker from the hand, so the index is fixed at 1.
            res.KickerIndex = 1;
        }
        else
        {
            // Beside a board pair, the hero's own pair is judged without the board pair, as above.
            var pairHand = hasBoardPair
                ? PokerHandEvaluator.Evaluate(pocketCardsInHand.Union(boardCardsInHand.SelectDistictCards()).ToList())
                : pokerHand;
            res.PairType = PairEvaluate.PairType(pairHand, boardCards, handPair);
            // When PairEvaluate.KickerIndex gives null, 14 is used.
            res.KickerIndex = PairEvaluate.KickerIndex(pairHand, pocketCardsInHand) ?? 14;
        }

        return res;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsTripsInHand(List<Card> pocketCardsInHand, List<Card> boardCardsInHand, PokerHand pokerHand)
    {
        if (!IsTrips(boardCardsInHand))
            return false;

        return IsPair(pocketCardsInHand);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsTrips(List<Card> boardCardsInHand)
    {
        // Maps each rank to how many times it appears among the given cards.
        var ranks = new Dictionary<int, int>();
        foreach (var card in boardCardsInHand)
        {
            ranks.AddOrIncrement(card.Rank, 1);
        }

        // Needs a count of exactly three: 7,7,7 gives true, 7,7 gives false.
        return ranks.Values.Contains(3);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsPair(List<Card> cards)
    {
        // Compares only the first two cards, so lists with more cards ignore the rest, and fewer
        // than two throw.
        return cards[0].Rank == cards[1].Rank;
    }
}
