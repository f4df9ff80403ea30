/*
 * Decides whether a recorded poker action matches a bet-sizing option, meaning the same street,
 * action type, amount window and effective-stack window, plus optional all-in filters.
 * ActionHitCase tests what was actually done, using the action's own amount. ActionHitOpp tests
 * whether the option was available, by intersecting the range of amounts the player could have
 * chosen. For checks and calls, both measure amount and stack on the previous non-fold action, the
 * bet being faced. GetAmount and GetStacksize turn the values into the unit the option selects:
 * pot share, big blinds, M, or ratio to the previous action.
 */
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex
{
    public static class BetSizingHelper
    {
        /// <summary>
        /// Returns true only when the action really taken fits the option, so the type must match
        /// exactly rather than by analogy.
        /// </summary>
        public static bool ActionHitCase(ActionInHand actionInHand, BetSizingOption bsOption, PlayerInHand playerInHand)
        {
            switch (bsOption.ActionType)
            {
                case ActionTypes.Check:
                case ActionTypes.Call:
                    // A check or call is sized by the bet it answers, so with no earlier non-fold
                    // action there is nothing to measure and the option cannot match.
                    if (actionInHand.PreviousNonFoldAction == null)
                        return false;

                    if (actionInHand.Type != bsOption.ActionType)
                        return false;

                    // This branch compares the stack ratio with a tolerance of 0.00001, while the
                    // general branch uses 0.001.
                    if (actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                        bsOption.AmountRange.Contains(GetAmount(actionInHand.PreviousNonFoldAction, bsOption), 0.001) &&
                        bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand.PreviousNonFoldAction, bsOption), 0.00001))
                    {
                        // If an option sets both IsAllin and NotAllin, no action can satisfy them
                        // and the result is always false.
                        return (bsOption.IsAllin
                            ? actionInHand.PreviousNonFoldAction.IsAlmostAllin
                            : true) && (bsOption.NotAllin ? !actionInHand.PreviousNonFoldAction.IsAlmostAllin : true);
                    }
                    return false;

                default:
                    break;
            }

            // Bets, raises and other sizing types are measured on this action's own amount and
            // stack, and the all-in filters apply to this action.
            if (actionInHand.Type == bsOption.ActionType
                && actionInHand.Street.ToHandStage() == bsOption.HandStage
                && bsOption.AmountRange.Contains(GetAmount(actionInHand, bsOption), 0.001)
                && bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand, bsOption), 0.001)
                && (bsOption.IsAllin
                    ? actionInHand.IsAlmostAllin
                    : true)
                && (bsOption.NotAllin
                    ? !actionInHand.IsAlmostAllin
                    : true))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the player had the chance to take the option: types only need to be
        /// analogous, and the amount test is an overlap with the possible amounts, not the amount
        /// chosen.
        /// </summary>
        public static bool ActionHitOpp(ActionInHand actionInHand, BetSizingOption bsOption, PlayerInHand playerInHand, Hand hand)
        {
            switch (bsOption.ActionType)
            {
                case ActionTypes.Check:
                case ActionTypes.Call:
                    if (actionInHand.PreviousNonFoldAction == null)
                        return false;

                    if (actionInHand.Type.IsAnalogueTo(bsOption.ActionType)
                    && actionInHand.Street.ToHandStage() == bsOption.HandStage
                    && bsOption.AmountRange.Contains(GetAmount(actionInHand.PreviousNonFoldAction, bsOption), 0.001)
                    && bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand.PreviousNonFoldAction, bsOption), 0.00001))
                    {
                        return (bsOption.IsAllin
                            ? actionInHand.PreviousNonFoldAction.IsAlmostAllin
                            : true) && (bsOption.NotAllin ? !actionInHand.PreviousNonFoldAction.IsAlmostAllin : true);
                    }
                    else
                    {
                        return false;
                    }

                default:
                    break;
            }

            // The all-in filters are not checked here for non-check/call options. Only the overlap
            // of reachable amounts with the option's window counts.
            if (actionInHand.Type.IsAnalogueTo(bsOption.ActionType)
               && actionInHand.Street.ToHandStage() == bsOption.HandStage
               && GetPossibleAmountRange(actionInHand, bsOption, hand).Intersect(bsOption.AmountRange, 0.001)
               && bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand, bsOption), 0.001)
                 )
            {
                //добавлено в случае если в поинт для хэндовой примочки было написано call fold fold109
                if (bsOption.ActionType == ActionTypes.Raise)
                {
                    // A raise window can overlap on paper even when no raise was allowed, so the
                    // action's IsRaisePossible flag has the final say.
                    return actionInHand.IsRaisePossible;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unit flags are checked in the order ToPot, InBB, InM, ToPrevAction, so if several are
        /// set the first one wins. If none is set, an ArgumentException is thrown.
        /// </summary>
        private static double GetStacksize(ActionInHand a, BetSizingOption c)
        {
            if (c.ToPot)
            {
                // Pot-relative stack, e.g. an effective stack of 150 before a pot of 50 gives 3.
                return a.EffStacksize / a.EffPotBeforeAction;
            }

            if (c.InBB)
            {
                return a.EffStacksizeInBB;
            }

            if (c.InM)
            {
                return a.EffStacksizeInM;
            }

            if (c.ToPrevAction)
            {
                return a.EffStacksizeToPrevAction;
            }

            throw new System.ArgumentException("wrong stacksize type");
        }

        /// <summary>
        /// Picks the amount in the same flag order as GetStacksize, so an option's amount and stack
        /// windows share one unit.
        /// </summary>
        private static double GetAmount(ActionInHand a, BetSizingOption c)
        {
            if (c.ToPot)
            {
                return a.AmountToPot;
            }

            if (c.InBB)
            {
                return a.AmountEffInBB;
            }

            if (c.InM)
            {
                return a.AmountEffInM;
            }

            if (c.ToPrevAction)
            {
                return a.AmountToPrevAction;
            }

            throw new System.ArgumentException("wrong amount type");
        }

        /// <summary>
        /// Builds the window of amounts the player could have put in for the option's action type,
        /// then rescales it into the option's unit. The flag order here is InBB, InM, ToPot,
        /// ToPrevAction, which differs from GetAmount.
        /// </summary>
        public static Range GetPossibleAmountRange(ActionInHand actionInHand, BetSizingOption bs, Hand hand)
        {
            Range ret = null;

            switch (bs.ActionType)
            {
                case ActionTypes.Bet:
                    // Bet and raise ranges are cloned so that the following Divide works on a copy
                    // and leaves the action's stored range untouched.
                    ret = actionInHand.PossibleBetAmountRange.Clone();
                    break;
                case ActionTypes.Raise:
                    ret = actionInHand.PossibleRaiseAmountRange.Clone();
                    break;
                case ActionTypes.Call:
                    // A call, like a check, has a single possible amount, AmountToCall, so the
                    // range collapses to one point.
                    ret = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
                    break;
                case ActionTypes.Check:
                    ret = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
                    break;
                default:
                    throw new System.InvalidOperationException("in GetPossibleAmountRamge can't be bs.ActionType == Check");
            }

            if (bs.InBB)
            {
                return ret.Divide(hand.BBAmount);
            }

            if (bs.InM)
            {
                return ret.Divide(hand.M);
            }

            if (bs.ToPot)
            {
                return ret.Divide(actionInHand.EffPotBeforeAction);
            }

            if (bs.ToPrevAction)
            {
                // With no previous amount to divide by, an empty Range is returned instead of
                // dividing by zero.
                if (actionInHand.PreviousNonFoldAction != null && actionInHand.PreviousNonFoldAction.Amount > 0)
                    return ret.Divide(actionInHand.PreviousNonFoldAction.Amount);

                return new Range();
            }

            throw new System.InvalidOperationException();
        }
    }
}
