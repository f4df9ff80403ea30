/*
 * Classifies a hero holding that makes exactly one pair as top, middle, low or over-pair and ranks
 * its kicker. GetPairType filters out boards that are already strong, hands that are not
 * pair-based, and hands where the hero's cards do not play. A paired board is re-evaluated with
 * the hero's playing cards, so the pair can be credited to the hero. PairType and KickerIndex are
 * static and can be called apart from the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex
{
    public class PairEvaluate : IPairEvaluate
    {
        /// <summary>
        /// Hero hole cards, the best hand with them, and the board's own hand. They are stored as
        /// given, without copying.
        /// </summary>
        readonly List<Card> pocket;
        readonly PokerHand pokerHand;
        readonly PokerHand boardHand;

        public PairEvaluate(List<Card> heroCards, PokerHand pokerHand, PokerHand boardHand)
        {
            pocket = heroCards;
            this.pokerHand = pokerHand;
            this.boardHand = boardHand;
        }

        public PairEvalRes GetPairType()
        {
            PairEvalRes ret = new PairEvalRes();

            // A board already at a straight or better, except a full house, leaves the fresh
            // result unfilled.
            if (boardHand.Type.MoreOrEqualThen(PokerHands.Straight) && boardHand.Type != PokerHands.FullHouse)
            {
                return ret;
            }

            // Only pair, two pairs, or a full house made with a pocket pair can still reduce to a
            // single pair for the hero.
            if (pokerHand.Type != PokerHands.Pair && pokerHand.Type != PokerHands.TwoPairs &&
                (pokerHand.Type != PokerHands.FullHouse || !pocket.IsPair()))
            {
                return ret;
            }

            // Hero cards that also appear among pokerHand.Cards, i.e. the hole cards that play. If
            // none do, the hand plays the board.
            var handPart = pocket.Intersect(pokerHand.Cards.ToList()).ToList();

            if (!handPart.Any())
            {
                return ret;
            }

            bool isPocket = handPart.IsPair();

            // On a double-paired board, if boardHand.SecondCardNmb is above the highest playing
            // hero card, the hand is not credited as a pair.
            if (boardHand.Type == PokerHands.TwoPairs)
            {
                if (boardHand.SecondCardNmb > handPart.Max(c => c.Rank))
                {
                    return ret;
                }
            }

            PokerHand pairHand = pokerHand;

            if (boardHand.Type.MoreOrEqualThen(PokerHands.Pair))
            {
                // With a paired board, the hand is re-evaluated on boardHand.Cards after
                // SelectDistictCards, joined with the hero's playing cards, so that only the
                // hero's contribution decides the type.
                pairHand = PokerHandEvaluator.Evaluate(boardHand.Cards.SelectDistictCards().Union(handPart).ToList());
            }
            else if (pokerHand.Type.MoreOrEqualThen(PokerHands.TwoPairs))
            {
                // On an unpaired board, two pairs or better from the hero is not a single pair, so
                // the result stays unfilled.
                return ret;
            }

            if (pairHand.Type != PokerHands.Pair)
            {
                return ret;
            }

            ret.IsPair = true;
            ret.PairType = PairType(pairHand, boardHand.Cards, isPocket);
            // A pocket pair always gets kicker index 1. If KickerIndex returns null, 14 is used.
            ret.KickerIndex = isPocket ? 1 : KickerIndex(pairHand, handPart) ?? 14;

            if (pokerHand.Type == PokerHands.FullHouse)
            {
                ret.KickerIndex = 1;
            }

            return ret;
        }

        /// <summary>
        /// Compares the pair's TopCardNmb with the first and second of the distinct sorted board
        /// values. For example, first 12, second 9 and a non-pocket pair of 10: 10 is below 12, at
        /// least 9 and at least 7, so the result is MiddlePair.
        /// </summary>
        public static PairTypes PairType(PokerHand pokerHand, List<Card> boardCards, bool isPocket)
        {
            var ints = boardCards.GetCardValuesSorted().Distinct().ToList();
            int top = ints.ElementAt(0);
            int middle = ints.Count > 1 ? ints.ElementAt(1) : 0;

            if (pokerHand.TopCardNmb >= top)
            {
                return isPocket ? PairTypes.OverPair : PairTypes.TopPair;
            }

            if (pokerHand.TopCardNmb < top && pokerHand.TopCardNmb >= middle)
            {
                if (pokerHand.TopCardNmb >= 7)
                    return isPocket ? PairTypes.PocketMiddlePair : PairTypes.MiddlePair;
            }

            // A pair between the two board values but ranked 6 or less falls through to here as a
            // low pair.
            if (pokerHand.TopCardNmb < middle || pokerHand.TopCardNmb <= 6)
            {
                return isPocket ? PairTypes.PocketLowPair : PairTypes.LowPair;
            }

            throw new Exception("Can't determine pair type");
        }

        /// <summary>
        /// Ranks the kicker among the ranks the hand does not already use, from 14 down to 2. For
        /// example, with hand ranks 10,10,12,8,5 and kicker 12, removing 12 leaves 10,10,8,5. The
        /// remaining ranks are then 14,13,12,11,9,7,6,4,3,2, and 12 sits at index 2, which gives 3.
        /// </summary>
        public static int? KickerIndex(PokerHand pokerHand, List<Card> heroCardsInHand)
        {
            var kicker = heroCardsInHand.FirstOrDefault(c => c.Rank != pokerHand.TopCardNmb);

            // A single playing card that is the pair card itself leaves no kicker, so the caller
            // gets null.
            if (kicker == null && heroCardsInHand.Count == 1)
            {
                return null;
            }

            // When both playing cards match the pair rank, SecondCardNmb stands in as the kicker.
            int kickerNumber = kicker != null ? kicker.Rank : pokerHand.SecondCardNmb;

            var cardNumbers = new List<int>
            {
                pokerHand.TopCardNmb, pokerHand.SecondCardNmb, pokerHand.ThirdCardNmb, pokerHand.FourthCardNmb,
                pokerHand.FifthCardNmb
            };
            if (cardNumbers.Contains(kickerNumber))
                cardNumbers.RemoveAll(x => x == kickerNumber);

            return new List<int>(new List<int> {14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2}.Except(cardNumbers))
                .IndexOf(kickerNumber) + 1;
        }

        /// <summary>
        /// True only when exactly one card is lost to SelectDistictCards. For example, 5 cards with
        /// 4 left gives true, while 5 with 3 left gives false.
        /// </summary>
        public static bool HasPairedCards(List<Card> boardCards)
        {
            return boardCards.Count - boardCards.SelectDistictCards().Count() == 1;
        }
    }
}
