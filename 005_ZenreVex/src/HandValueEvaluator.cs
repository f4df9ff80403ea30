/*
 * Turns a hero's hole cards and the board on a given street into a bit mask of hand-value
 * categories. GetHandValueMask finds the hero's best five cards and evaluates the board alone. It
 * then asks a draw, a high-card and a pair evaluator for their results, using Omaha or Hold'em
 * versions depending on the flag, and ORs the matching flags together. HightCardEvaluate decides
 * whether the hero's cards only play as high cards and classifies them against the highest board
 * card. IsTwoPair is a separate Hold'em helper that reports pair and air state through out
 * parameters.
 */
#region

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Common;

using ZenreVex.Poker;

using JetBrains.Annotations;

#endregion

namespace ZenreVex
{
    /// <summary>
    /// Draw flags and out counts filled by the draw evaluators; GetHandValueMask reads FlushDraw,
    /// StraightDraw, Gutshot, AhighInFDro, Backdoor, StraightOuts and FlushOuts from it.
    /// </summary>
    public class DrawEvaluationResult
    {
        public bool AhighInFDro { get; set; } = false;

        public bool FlushDraw { get; set; } = false;

        public bool StraightDraw { get; set; } = false;

        public bool Backdoor { get; set; } = false;

        public bool Gutshot { get; set; } = false;

        public int GutshotOut { get; set; } = 0;

        public bool IsDoubleFlushDraw { get; set; } = false;

        public int FlushOuts { get; set; } = 0;

        public int StraightOuts { get; set; } = 0;

        public int BackdoorCount { get; set; } = 0;
    }

    public class HandValueEvaluator
    {
        [SuppressMessage("ReSharper", "ArrangeRedundantParentheses")]
        public static Model.HandValues GetHandValueMask(List<Card> herocards, Board board, Streets street, bool isOmaha)
        {
            // An empty board yields None before any evaluation that needs board cards runs.
            if (board.IsEmptyOnStreet(street))
            {
                return Model.HandValues.None;
            }

            List<Card> boardCards = board.GetCardsOnStreet(street).ToList();
            // Omaha passes hole and board cards separately to GetBest5Omaha, while Hold'em pools
            // them with a LINQ set union and takes the best five of the pool.
            PokerHand best5boardCards = isOmaha
                                            ? PokerHandEvaluator.GetBest5Omaha(herocards, boardCards)
                                            : PokerHandEvaluator.GetBest5(
                                                boardCards.Union(herocards).ToList());
            // The board evaluated on its own shows what the board already makes without the hero,
            // which the special board cases and the high-card evaluator compare against.
            PokerHand boardCardsEvalData = PokerHandEvaluator.Evaluate(boardCards);

            PokerHands heroBest5CardsType = best5boardCards.Type;
            // Hole cards that actually play in the best five; an empty list means the board plays
            // and the hand counts as air.
            List<Card> pocketCardsInHand = herocards.Intersect(best5boardCards.Cards).ToList();

            DrawEvaluationResult draw = isOmaha
                                            ? DrawEvaluateOmaha.Evaluate(herocards, boardCards, best5boardCards)
                                            : new DrawEvaluate_Holdem(herocards, boardCards).Evaluate();

            HighCardEvalRes overCards = isOmaha
                                            ? OvercardsEvalutateOmaha.Evaluate(herocards, boardCards, best5boardCards)
                                            : new HightCardEvaluate(herocards, best5boardCards, boardCardsEvalData)
                                                  .Evaluate();

            PairEvalRes pair = isOmaha
                                   ? PairEvaluateOmaha.Evaluate(herocards, boardCards, best5boardCards)
                                   : new PairEvaluate(herocards, best5boardCards, boardCardsEvalData).GetPairType();

            bool hasPair = pair.IsPair;
            PairTypes pairType = pair.PairType;
            int kickerIndex = pair.KickerIndex;

            // Air when the evaluator calls the hand high card or when no hole card plays.
            bool hasAir = overCards.IsHighCard || pocketCardsInHand.Count == 0;

            // Since && binds tighter than ||, the three IsRiverBoard checks apply only to the
            // ace-high straight clause. Quads with an ace beside them, aces with a king, an
            // ace-high straight flush, or such a straight on the board return FullHouseOrQuads
            // alone, with no other flags set.
            if (boardCardsEvalData.Type == PokerHands.Quads
                && (boardCardsEvalData.SecondCardNmb == 14
                    || boardCardsEvalData.TopCardNmb == 14 && boardCardsEvalData.SecondCardNmb == 13)
                || boardCardsEvalData.Type == PokerHands.StraightFlush && boardCardsEvalData.TopCardNmb == 14
                || boardCardsEvalData.Type == PokerHands.Straight && boardCardsEvalData.TopCardNmb == 14
                && !board.IsRiverBoard3f && !board.IsRiverBoard4f && !board.IsRiverBoard5f)
            {
                return Model.HandValues.FullHouseOrQuads;
            }

            // Each flag is tested independently and ORed in, so several can be set at once. For
            // example, top pair with kickerIndex 1 yields TopPair | TopPairTopKicker. On the
            // Hold'em path, when no hole card plays, HightCardEvaluate returns IsHighCard false,
            // so Air is set but none of the high-card or overcard flags are.
            return (Model.HandValues)(0
                    | (overCards.IsHighCard || pocketCardsInHand.Count == 0
                           ? (ulong)Model.HandValues.Air
                           : 0)
                    | (hasAir && overCards.IsHighCard && overCards.HighCard.Rank == 14
                           ? (ulong)Model.HandValues.Ahigh
                           : 0)
                    | (hasAir && overCards.IsHighCard && overCards.HighCard.Rank == 13
                           ? (ulong)Model.HandValues.Khigh
                           : 0)
                    | (hasAir && overCards.IsHighCard && overCards.HighCard.Rank == 12
                           ? (ulong)Model.HandValues.Qhigh
                           : 0)
                    | (hasAir && overCards.IsHighCard && overCards.HighCard.Rank < 12
                           ? (ulong)Model.HandValues.J2High
                           : 0)
                    | (hasAir && overCards.TwoOvercards
                           ? (ulong)Model.HandValues.AirWithTwoOvercards
                           : 0)
                    | (hasAir && overCards.OneOvercards
                           ? (ulong)Model.HandValues.AirWithOneOvercard
                           : 0)
                    | (hasAir && overCards.NoOvercards
                           ? (ulong)Model.HandValues.AirWithNoOvercards
                           : 0)
                    | (hasPair && pairType == PairTypes.TopPair
                           ? (ulong)Model.HandValues.TopPair
                           : 0)
                    | (hasPair && pairType == PairTypes.MiddlePair
                           ? (ulong)Model.HandValues.MiddlePair
                           : 0)
                    | (hasPair && pairType == PairTypes.LowPair
                           ? (ulong)Model.HandValues.LowPair
                           : 0)
                    | (hasPair && pairType == PairTypes.OverPair
                           ? (ulong)Model.HandValues.OverPair
                           : 0)
                    | (hasPair && pairType == PairTypes.PocketMiddlePair
                           ? (ulong)Model.HandValues.PocketMiddlePair
                           : 0)
                    | (hasPair && pairType == PairTypes.PocketLowPair
                           ? (ulong)Model.HandValues.PocketLowPair
                           : 0)
                    | (hasPair && pairType == PairTypes.TopPair && kickerIndex == 1
                           ? (ulong)Model.HandValues.TopPairTopKicker
                           : 0)
                    | (hasPair && pairType == PairTypes.TopPair && kickerIndex == 2
                           ? (ulong)Model.HandValues.TopPairSecondKicker
                           : 0)
                    | (hasPair && pairType == PairTypes.TopPair && kickerIndex >= 3
                           ? (ulong)Model.HandValues.TopPairThirdOrLessKicker
                           : 0)
                    | (hasPair && pairType == PairTypes.MiddlePair && kickerIndex == 1
                           ? (ulong)Model.HandValues.MiddlePairTopKicker
                           : 0)
                    | (heroBest5CardsType == PokerHands.TwoPairs && !hasAir && !hasPair
                           ? (ulong)Model.HandValues.TwoPairs
                           : 0)
                    | (heroBest5CardsType == PokerHands.ThreeOfAKind && !hasAir && !hasPair
                       && !pocketCardsInHand.IsPair()
                           ? (ulong)Model.HandValues.Trips
                           : 0)
                    | (heroBest5CardsType == PokerHands.ThreeOfAKind && pocketCardsInHand.IsPair()
                           ? (ulong)Model.HandValues.Set
                           : 0)
                    | (
                          heroBest5CardsType == PokerHands.Straight && pocketCardsInHand.Count > 0
                              ? (ulong)Model.HandValues.Straight
                              : 0)
                    | (heroBest5CardsType == PokerHands.Flush && pocketCardsInHand.Count > 0
                           ? (ulong)Model.HandValues.Flush
                           : 0)
                    | ((heroBest5CardsType == PokerHands.Quads || heroBest5CardsType == PokerHands.FullHouse
                                                               || heroBest5CardsType == PokerHands.StraightFlush)
                       && (pocketCardsInHand.Count > 0 && !hasPair && !hasAir)
                           ? (ulong)Model.HandValues.FullHouseOrQuads
                           : 0)
                    | ((draw.FlushDraw || draw.StraightDraw) && hasPair
                           ? (ulong)Model.HandValues.ComboDrawWithPair
                           : 0)
                    | (((draw.FlushDraw && (draw.Gutshot || draw.StraightDraw)) || (draw.StraightOuts >= 10 && draw.FlushOuts >= 12)) && !hasPair
                           ? (ulong)Model.HandValues.ComboDrawWithoutPair
                           : 0)
                    | (heroBest5CardsType.LessThen(PokerHands.Flush) && draw.FlushDraw
                           ? (ulong)Model.HandValues.FlushDraw
                           : 0)
                    | (heroBest5CardsType.LessThen(PokerHands.Straight) && draw.StraightDraw
                           ? (ulong)Model.HandValues.StraightDraw
                           : 0)
                    | (heroBest5CardsType.LessThen(PokerHands.Flush) && draw.FlushDraw && draw.AhighInFDro
                           ? (ulong)Model.HandValues.AhighFlushDraw
                           : 0)
                    | (heroBest5CardsType.LessThen(PokerHands.Flush) && draw.Backdoor
                           ? (ulong)Model.HandValues.BackdoorFlushDraw
                           : 0)
                    | (heroBest5CardsType.LessThen(PokerHands.Straight) && draw.Gutshot
                           ? (ulong)Model.HandValues.Gutshot
                           : 0));
        }

        /// <param name="heroCards">case for Hold'em</param>
        public static bool IsTwoPair(List<Card> heroCards, List<Card> best5cards, out bool hasPair, out bool hasAir)
        {
            // These defaults are what the early returns report: no pair, air.
            hasAir = true;
            hasPair = false;

            List<Card> pocketCardsInHand = best5cards.Intersect(heroCards).ToList();

            if (pocketCardsInHand.Count == 0)
            {
                return false;
            }

            if (pocketCardsInHand.Count == 1)
            {
                // A single playing hole card that is the last card of the best five counts as air
                // with no pair, and the defaults are kept.
                if (pocketCardsInHand.First() == best5cards.Last())
                    return false;

                // Any other single playing hole card counts as a pair.
                hasPair = true;
                hasAir = false;

                return false;
            }

            hasAir = false;
            // With two playing hole cards, the last hole card is compared with the last best-five
            // card; a match is reported as a pair rather than two pair.
            if (heroCards.Last() == best5cards.Last())
            {
                hasPair = true;

                return false;
            }

            // True only when both hole cards play and the last hole card is not the last card of
            // the best five.
            return true;
        }
    }

    /// <summary>
    /// Output of the high-card evaluators. IsHighCard is true only when the hero's playing cards
    /// add nothing beyond high cards, and EvaluateOvercards then sets one of the three overcard
    /// flags.
    /// </summary>
    public class HighCardEvalRes
    {
        public bool IsHighCard { get; set; }
        
        public bool TwoOvercards { get; set; }
        
        public bool OneOvercards { get; set; }
        
        public bool NoOvercards { get; set; }

        /// <summary>
        /// The highest-ranked playing hole card, set only together with IsHighCard.
        /// </summary>
        public Card HighCard
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Hold'em high-card evaluation built from the hole cards, the hero's best five and the
    /// board-only hand.
    /// </summary>
    [UsedImplicitly]
    public class HightCardEvaluate : IHightCardEvaluate
    {
        private readonly PokerHand pokerHand;
        private readonly PokerHand boardHand;
        private readonly List<Card> pocketCards;
        private const int lowerThenBoardPair = 10;

        public HightCardEvaluate(List<Card> heroCards, PokerHand pokerHand, PokerHand boardHand)
        {
            this.pokerHand = pokerHand;
            this.boardHand = boardHand;
            pocketCards = heroCards;
        }

        public HighCardEvalRes Evaluate()
        {
            var res = new HighCardEvalRes();
            // Hole cards that play in the best five; all later checks test these against the made
            // hand.
            List<Card> pocketCardsInHand = pocketCards.Intersect(pokerHand.Cards).ToList();

            if (pocketCardsInHand.Count == 0)
            {
                return res;
            }

            // A straight or better that uses a hole card is a made hand unless the board itself is
            // quads or a full house. The inner Count check always holds here, because the empty
            // case returned above.
            if (pokerHand.Type.MoreOrEqualThen(PokerHands.Straight)
                && boardHand.Type != PokerHands.Quads
                && boardHand.Type != PokerHands.FullHouse)
            {
                if (pocketCardsInHand.Count > 0)
                {
                    return res;
                }
            }

            if (boardHand.Type == PokerHands.Quads)
            {
                // Board quads with an ace beside them, or aces with a king, leave the hole cards
                // nothing to add, so the result stays empty.
                if (boardHand.SecondCardNmb == 14
                    || boardHand.TopCardNmb == 14 && boardHand.SecondCardNmb == 13)
                {
                    return res;
                }
            }

            if (boardHand.Type == PokerHands.FullHouse)
            {
                // On a full-house board, holding quads or a hole card matching the top rank
                // returns empty. So does a pocket pair whose rank equals the second rank.
                if (pokerHand.Type == PokerHands.Quads)
                {
                    return res;
                }

                if (pocketCardsInHand.Any(HasTopCardRank)
                    || pocketCards.IsPair() && pocketCardsInHand.First().Rank == pokerHand.SecondCardNmb)
                {
                    return res;
                }
            }

            // Trips or a pair that includes a hole card of the top rank is a real made hand, not
            // high card.
            if ((pokerHand.Type == PokerHands.ThreeOfAKind || pokerHand.Type == PokerHands.Pair)
                && pocketCardsInHand.ContainsCardNumber(pokerHand.TopCardNmb))
            {
                return res;
            }

            if (pokerHand.Type == PokerHands.TwoPairs)
            {
                // For two pairs, a hole card matching either pair rank makes it a real two pair.
                if (pocketCardsInHand.ContainsCardNumber(pokerHand.TopCardNmb)
                    || pocketCardsInHand.ContainsCardNumber(pokerHand.SecondCardNmb))
                {
                    return res;
                }
            }

            // Reaching here means the hole cards only contribute kickers or high cards.
            res.IsHighCard = true;
            int topBoardCardRank = boardHand.Cards.Max(c => c.Rank);
            res.HighCard = pocketCardsInHand.WithMaxValue(c => c.Rank);
            // All hole cards are passed, not only the playing ones, so both hole cards are
            // compared with the board's top rank.
            EvaluateOvercards(topBoardCardRank, pocketCards, res);
            return res;
        }

        /// <summary>
        /// Reads the first two cards by index, so the list needs at least two entries; exactly one
        /// flag is set. With a board top rank of 11: 14 and 13 give TwoOvercards, 14 and 9 give
        /// OneOvercards, and 10 and 9 give NoOvercards.
        /// </summary>
        public static void EvaluateOvercards(int boardHighestCard, List<Card> pocketCardsInHand, HighCardEvalRes res)
        {
            if (pocketCardsInHand[0].Rank > boardHighestCard
                && pocketCardsInHand[1].Rank > boardHighestCard)
            {
                res.TwoOvercards = true;
                return;
            }
            else if (pocketCardsInHand.Max(c => c.Rank) > boardHighestCard)
            {
                res.OneOvercards = true;
                return;                
            }
            
            res.NoOvercards = true;
        }

        /// <summary>
        /// Predicate for Any: the card matches the top rank of the hero's best five.
        /// </summary>
        private bool HasTopCardRank(Card card)
        {
            return card.Rank == this.pokerHand.TopCardNmb;
        }
    }

    /// <summary>
    /// Output of the pair evaluators. GetHandValueMask uses PairType to pick the pair flag and
    /// KickerIndex (1, 2, or 3 and above) to pick the top-pair kicker flags.
    /// </summary>
    public class PairEvalRes
    {
        public bool IsPair { get; set; }

        public PairTypes PairType { get; set; }

        public int KickerIndex { get; set; }
    }
}
