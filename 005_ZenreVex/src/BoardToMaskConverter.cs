/*
 * Turns a Board into three bit-flag masks, one each for the flop, turn and river. Each mask is
 * built by OR-ing enum flags that describe card ranks, pairing patterns, suit counts and how
 * closely the ranks connect. Every method first returns None when its street is empty, then adds
 * flags one check at a time. The three methods share no state and read only Board properties, so
 * callers can use any of them alone. Ranks follow the 14-for-ace scale, and ranks without their
 * own case fall into a "72" bucket.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// Stateless holder for the three static mask builders, with no instance members.
    /// </summary>
    public class BoardToMaskConverter
    {
        #region Methods

        /// <summary>
        /// NoInlining keeps the JIT from inlining this method into callers, so it always runs as
        /// its own call frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FlopBoard GetFlopMask(Board board)
        {
            // Returning here means none of the flop card properties below are read on an empty
            // flop.
            if (board.IsEmptyOnStreet(Streets.Flop)) return FlopBoard.None;
            var mask = FlopBoard.None;

            // Ranks 8 to 14 each have their own flag, and any other rank, such as 2 to 7, sets
            // HighCard72.
            switch (board.FlopHighCard.Rank)
            {
                case 8:
                    mask |= FlopBoard.HighCard8;
                    break;
                case 9:
                    mask |= FlopBoard.HighCard9;
                    break;
                case 10:
                    mask |= FlopBoard.HighCardT;
                    break;
                case 11:
                    mask |= FlopBoard.HighCardJ;
                    break;
                case 12:
                    mask |= FlopBoard.HighCardQ;
                    break;
                case 13:
                    mask |= FlopBoard.HighCardK;
                    break;
                case 14:
                    mask |= FlopBoard.HighCardA;
                    break;
                default:
                    mask |= FlopBoard.HighCard72;
                    break;
            }

            // A null second card adds no second-card flag. Ranks 8 to 13 have their own flags, and
            // any other rank, 14 included, sets SecondCard72.
            if (board.FlopSecondCard != null)
            {
                switch (board.FlopSecondCard.Rank)
                {
                    case 8:
                        mask |= FlopBoard.SecondCard8;
                        break;
                    case 9:
                        mask |= FlopBoard.SecondCard9;
                        break;
                    case 10:
                        mask |= FlopBoard.SecondCardT;
                        break;
                    case 11:
                        mask |= FlopBoard.SecondCardJ;
                        break;
                    case 12:
                        mask |= FlopBoard.SecondCardQ;
                        break;
                    case 13:
                        mask |= FlopBoard.SecondCardK;
                        break;
                    default:
                        mask |= FlopBoard.SecondCard72;
                        break;
                }
            }

            // Ranks 8 to 12 have their own flags here, and every other rank, including 13 and 14,
            // sets ThirdCard72.
            if (board.FlopThirdCard != null)
            {
                switch (board.FlopThirdCard.Rank)
                {
                    case 8:
                        mask |= FlopBoard.ThirdCard8;
                        break;
                    case 9:
                        mask |= FlopBoard.ThirdCard9;
                        break;
                    case 10:
                        mask |= FlopBoard.ThirdCardT;
                        break;
                    case 11:
                        mask |= FlopBoard.ThirdCardJ;
                        break;
                    case 12:
                        mask |= FlopBoard.ThirdCardQ;
                        break;
                    default:
                        mask |= FlopBoard.ThirdCard72;
                        break;
                }
            }

            int firstCard, thirdCard;
            // Trips are tested first, so a three-of-a-kind flop never also gets a paired flag. An
            // unpaired flop gets neither.
            if (board.IsFlopXXX)
            {
                mask |= FlopBoard.ThreeOnBoard;
            }
            else if (board.IsFlopPaired(out firstCard, out thirdCard))
            {
                // The two out values are only compared. For example, firstCard 5 and thirdCard 9
                // gives BoardPairedBelowThirdCard, and equal values give
                // BoardPairedAboveThirdCard.
                if (firstCard < thirdCard)
                    mask |= FlopBoard.BoardPairedBelowThirdCard;
                else
                    mask |= FlopBoard.BoardPairedAboveThirdCard;
            }

            // Exactly one of the three suit flags is always set, checked from most suited to
            // least.
            if (board.IsFlop3f) mask |= FlopBoard.AllThreeCardsOfOneSuit;
            else if (board.IsFlop2f)
                mask |= FlopBoard.ExactlyTwoCardsOfOneSuit;
            else mask |= FlopBoard.AllThreeCardsOfDifferrentSuit;

            var gap1 = board.GapFlop1;
            var gap2 = board.GapFlop2;

            // This early exit skips only the connectivity flags, because rank, pair and suit flags
            // are already in the mask. If just one gap is zero, the checks below still run.
            if (gap1 == 0 && gap2 == 0)
                return mask;

            if (gap1 == 1 && gap2 == 1)
                mask |= FlopBoard.AllThreeCardsInARow;

            if (gap1 == 1 && gap2 == 2 ||
                gap1 == 2 && gap2 == 1)
                mask |= FlopBoard.CardsAreInARow1Gap;

            if (gap1 == 1 && gap2 == 3 ||
                gap1 == 3 && gap2 == 1 ||
                gap1 == 2 && gap2 == 2)
                mask |= FlopBoard.CardsAreInARow2Gap;

            // These checks are not exclusive. For example, gaps 1 and 2 set CardsAreInARow1Gap,
            // AnyTwoCardsAreConnected and TwoCardsAreGapped together, and gaps 1 and 1 set
            // AllThreeCardsInARow plus AnyTwoCardsAreConnected.
            if (gap1 == 1 || gap2 == 1)
                mask |= FlopBoard.AnyTwoCardsAreConnected;

            if (gap1 == 2 || gap2 == 2)
                mask |= FlopBoard.TwoCardsAreGapped;

            return mask;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TurnBoard GetTurnMask(Board board)
        {
            // Returning before TurnCard and TurnHighCard are read keeps an empty turn from
            // touching them.
            if (board.IsEmptyOnStreet(Streets.Turn)) return TurnBoard.None;
            var mask = TurnBoard.None;

            // At most one pattern flag is set, and the first matching test wins. A board that
            // matches none of them gets no pattern flag.
            if (board.IsTurnXXYZ)
            {
                mask |= TurnBoard.xxyz;
            }
            else if (board.IsTurnXXYY)
            {
                mask |= TurnBoard.xxyy;
            }
            else if (board.IsTurnXXXY)
            {
                mask |= TurnBoard.xxxy;
            }
            else if (board.IsTurnXXXX)
            {
                mask |= TurnBoard.xxxx;
            }

            // Ranks 8 to 14 have their own flags, and any other rank sets TurnCard72.
            switch (board.TurnCard.Rank)
            {
                case 8:
                    mask |= TurnBoard.TurnCard8;
                    break;
                case 9:
                    mask |= TurnBoard.TurnCard9;
                    break;
                case 10:
                    mask |= TurnBoard.TurnCardT;
                    break;
                case 11:
                    mask |= TurnBoard.TurnCardJ;
                    break;
                case 12:
                    mask |= TurnBoard.TurnCardQ;
                    break;
                case 13:
                    mask |= TurnBoard.TurnCardK;
                    break;
                case 14:
                    mask |= TurnBoard.TurnCardA;
                    break;
                default:
                    mask |= TurnBoard.TurnCard72;
                    break;
            }

            if (board.IsTurnOverCard)
                mask |= TurnBoard.TurnIsAnOverCard;

            // This reads the high card of the whole four-card board, separately from the turn card
            // ranked above.
            switch (board.TurnHighCard.Rank)
            {
                case 8:
                    mask |= TurnBoard.HighCard8;
                    break;
                case 9:
                    mask |= TurnBoard.HighCard9;
                    break;
                case 10:
                    mask |= TurnBoard.HighCardT;
                    break;
                case 11:
                    mask |= TurnBoard.HighCardJ;
                    break;
                case 12:
                    mask |= TurnBoard.HighCardQ;
                    break;
                case 13:
                    mask |= TurnBoard.HighCardK;
                    break;
                case 14:
                    mask |= TurnBoard.HighCardA;
                    break;
                default:
                    mask |= TurnBoard.HighCard72;
                    break;
            }

            // As on the flop, a null second card adds nothing, and rank 14 falls into
            // SecondCard72.
            if (board.TurnSecondCard != null)
            {
                switch (board.TurnSecondCard.Rank)
                {
                    case 8:
                        mask |= TurnBoard.SecondCard8;
                        break;
                    case 9:
                        mask |= TurnBoard.SecondCard9;
                        break;
                    case 10:
                        mask |= TurnBoard.SecondCardT;
                        break;
                    case 11:
                        mask |= TurnBoard.SecondCardJ;
                        break;
                    case 12:
                        mask |= TurnBoard.SecondCardQ;
                        break;
                    case 13:
                        mask |= TurnBoard.SecondCardK;
                        break;
                    default:
                        mask |= TurnBoard.SecondCard72;
                        break;
                }
            }

            // The first true test wins. If the flop was not two-suited and the turn makes three of
            // a suit, and the board is not rainbow, no suit flag is set.
            if (board.IsTurnBoard4f) mask |= TurnBoard.AllFourCardsOfOneSuit;
            else if (board.IsFlop2f && board.IsTurnBoard3f)
                mask |= TurnBoard.TurnIsTheThirdCardOfSuit;
            else if (board.IsTurnBoardRainbow)
                mask |= TurnBoard.FourDifferentSuitOnBoard;
            // The straight-shape flags are independent ifs, so several can be set together.
            if (board.IsTurnBoard4s) mask |= TurnBoard.AllFourCardsInRow;
            // Because && binds tighter than ||, the distinct-rank test pairs only with the All
            // clause. The flag is set when the smallest non-zero gap is neither 0 nor above 2, or
            // when all four ranks are distinct and drawn from 14, 5, 4, 3 and 2. For example,
            // A-2-4-5 qualifies whatever its gap value.
            if (!(board.MinNonZeroGapTurn == 0 || board.MinNonZeroGapTurn > 2) ||
                board.TurnBoardCards.All(x => x.Rank == 14 || x.Rank == 5 || x.Rank == 4 || x.Rank == 3 || x.Rank == 2) &&
                board.TurnBoardCards.Select(x => x.Rank).ToList().IsDistinct())
                mask |= TurnBoard.AtLeast2CardsWith1Gap;

            if (board.IsTurnBoardInARowWith1Gap)
                mask |= TurnBoard.AllFourCardsInRowWithGap;

            return mask;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RiverBoard GetRiverMask(Board board)
        {
            // The river properties below are read only after this emptiness check.
            if (board.IsEmptyOnStreet(Streets.River)) return RiverBoard.None;
            var mask = RiverBoard.None;

            // Only one river pattern flag is set, with the first match winning. Patterns not in
            // this chain add none.
            if (board.IsRiverXXYYZ)
                mask |= RiverBoard.xxyyz;
            else if (board.IsRiverXXXYZ)
                mask |= RiverBoard.xxxyz;
            else if (board.IsRiverXXXYY)
                mask |= RiverBoard.xxxyy;
            else if (board.IsRiverXXXXY)
                mask |= RiverBoard.xxxxy;

            if (board.IsRiverOvercard) mask |= RiverBoard.RiverIsOvercard;

            // Ranks 8 to 14 get their own flags, and any other rank sets RiverCard72.
            switch (board.RiverCard.Rank)
            {
                case 8:
                    mask |= RiverBoard.RiverCard8;
                    break;
                case 9:
                    mask |= RiverBoard.RiverCard9;
                    break;
                case 10:
                    mask |= RiverBoard.RiverCardT;
                    break;
                case 11:
                    mask |= RiverBoard.RiverCardJ;
                    break;
                case 12:
                    mask |= RiverBoard.RiverCardQ;
                    break;
                case 13:
                    mask |= RiverBoard.RiverCardK;
                    break;
                case 14:
                    mask |= RiverBoard.RiverCardA;
                    break;
                default:
                    mask |= RiverBoard.RiverCard72;
                    break;
            }

            switch (board.RiverHighCard.Rank)
            {
                case 8:
                    mask |= RiverBoard.HighCard8;
                    break;
                case 9:
                    mask |= RiverBoard.HighCard9;
                    break;
                case 10:
                    mask |= RiverBoard.HighCardT;
                    break;
                case 11:
                    mask |= RiverBoard.HighCardJ;
                    break;
                case 12:
                    mask |= RiverBoard.HighCardQ;
                    break;
                case 13:
                    mask |= RiverBoard.HighCardK;
                    break;
                case 14:
                    mask |= RiverBoard.HighCardA;
                    break;
                default:
                    mask |= RiverBoard.HighCard72;
                    break;
            }

            // Ranks 8 to 13 get their own flags, and any other rank, 14 included, sets
            // SecondCard72.
            switch (board.RiverSecondCard.Rank)
            {
                case 8:
                    mask |= RiverBoard.SecondCard8;
                    break;
                case 9:
                    mask |= RiverBoard.SecondCard9;
                    break;
                case 10:
                    mask |= RiverBoard.SecondCardT;
                    break;
                case 11:
                    mask |= RiverBoard.SecondCardJ;
                    break;
                case 12:
                    mask |= RiverBoard.SecondCardQ;
                    break;
                case 13:
                    mask |= RiverBoard.SecondCardK;
                    break;
                default:
                    mask |= RiverBoard.SecondCard72;
                    break;
            }

            // The five-flush and four-flush tests are separate ifs rather than else-if, so both
            // flags can appear if Board reports both.
            if (board.IsRiverBoard5f) mask |= RiverBoard.FiveFlushCardOnBoard;
            if (board.IsRiverBoard4f)
                mask |= RiverBoard.FourFlushCardsOnBoard;
            // This marks a river that brings a third suited card. A flop or turn had two of a
            // suit, the four-card turn board did not already hold three, and the five-card board
            // now does.
            if ((board.IsFlop2f || board.IsTurn2f) &&
                !board.IsTurnBoard3f && board.IsRiverBoard3f)
                mask |= RiverBoard.ThirdCardToFlush;

            // The straight, gapped-four and four-in-a-row tests are independent, so a board can
            // carry any mix of these flags.
            if (board.IsRiver5s) mask |= RiverBoard.StraightOnBoard;
            if (board.IsRiverBoardInARowWith1Gap)
                mask |= RiverBoard.FourCardInRowWith1Gap;
            if (board.IsRiverBoard4s)
                mask |= RiverBoard.FourCardsInARow;

            return mask;
        }

        #endregion
    }
}
