/*
 * Decides whether a HUD display option applies to a player, in two stages of checks.
 * HitsInitialOptions compares the option's static ranges and flags against the values recorded in
 * the hand, running HandHitsInitialOptions and then PlayerHitsInitialOptions.
 * HitsInitialOptionsBasedOnPreviousHand runs similar checks, but uses each player's position and
 * stack estimated for the next hand. HitsOnHandStart adds a players-left check on top of the
 * initial checks. HitsDynamicOptions separately tests live data such as hit display filters,
 * folding, preflop actions and street, and HitsOpportunities gates both initial paths on a stat's
 * opportunity count.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public static class DisplayOptionsHelper
    {
        /// <summary>
        /// Tolerance passed to each range Contains check in this class, so values on a range
        /// boundary are not lost to floating-point error.
        /// </summary>
        private const double FloatTolerance = 1e-05;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsOnHandStart(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            // Only options that pass the full initial checks and report that they can be decided
            // at hand start are considered further. Anything else is false.
            if (HitsInitialOptions(hand, player, hero, displayOptions, playerHandsCount, playerIsFish, gameTypeStatData, contextFilterId)
                && displayOptions.CanHitOnHandStart())
            {
                // An option that needs display filters to be hit depends on dynamic data, which is
                // not available at hand start. Such an option never matches here.
                if (displayOptions.FiltersToHit.Count != 0)
                {
                    return false;
                }

                return displayOptions.PlayersLeftRange.Contains(hand.PlayersLeftCount, FloatTolerance);
            }

            return false;
        }

        /// <summary>
        /// Cheap hand-level rejections run first. The composite hand and player checks come after
        /// them, and the first failing condition returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsInitialOptions(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            // "In position preflop" means the player acts after the hero. That is why the player
            // is passed before the hero. Without a hero the condition cannot hold, so the option
            // fails.
            if (displayOptions.IsInPositionToHeroPreflop)
            {
                if (hero == null || !StraddleHelper.ActsLastPreflop(hand.HasStraddle, player, hero))
                {
                    return false;
                }
            }

            // The argument order is swapped, so this requires the hero to act after the player.
            if (displayOptions.IsOutOfPositionToHeroPreflop)
            {
                if (hero == null || !StraddleHelper.ActsLastPreflop(hand.HasStraddle, hero, player))
                {
                    return false;
                }
            }

            if (displayOptions.IsZoom)
            {
                if (hand.IsZoom == false)
                {
                    return false;
                }
            }

            if (displayOptions.IsPacific)
            {
                if (hand.Room != Rooms.Pacific)
                {
                    return false;
                }
            }

            // The ante must fall in the option's ante range. An unrestricted range accepts any
            // ante.
            if (!displayOptions.Ante.Contains(hand.Ante, FloatTolerance))
            {
                return false;
            }

            if (!HitsOpportunities(displayOptions, gameTypeStatData, contextFilterId))
            {
                return false;
            }

            // Both halves must pass. The player checks run only once the hand checks succeed.
            if (HandHitsInitialOptions(displayOptions, hand, player, hero, playerHandsCount))
            {
                return PlayerHitsInitialOptions(displayOptions, player, hand, playerIsFish, hero);
            }

            return false;
        }

        /// <summary>
        /// Works like HitsInitialOptions, but for the upcoming hand. It uses each player's
        /// estimated next-hand position, initial stack and active player count in place of the
        /// values recorded for the hand just played.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsInitialOptionsBasedOnPreviousHand(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int handsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            if (displayOptions.IsZoom)
            {
                if (hand.IsZoom == false)
                {
                    return false;
                }
            }

            if (displayOptions.IsPacific)
            {
                if (hand.Room != Rooms.Pacific)
                {
                    return false;
                }
            }

            if (!displayOptions.Ante.Contains(hand.Ante, FloatTolerance))
            {
                return false;
            }

            if (!HitsOpportunities(displayOptions, gameTypeStatData, contextFilterId))
            {
                return false;
            }

            // Only options decidable at hand start can match. Every other option falls through to
            // the final false.
            if (displayOptions.CanHitOnHandStart())
            {
                if (displayOptions.IsIgnored)
                {
                    return false;
                }

                // Options that depend on hit display filters are rejected, as they are in
                // HitsOnHandStart.
                if (displayOptions.FiltersToHit.Count != 0)
                {
                    return false;
                }

                if (displayOptions.HandHasStraddle && !hand.HasStraddle)
                {
                    return false;
                }

                if (displayOptions.HandHasNotStraddle && hand.HasStraddle)
                {
                    return false;
                }

                if (displayOptions.PlayerNotPostedStraddle && player.PostedStraddle)
                {
                    return false;
                }

                if (displayOptions.HeroNotPostedStraddle && hand.PlayerOnStraddle != null && hand.PlayerOnStraddle.IsHero)
                {
                    return false;
                }

                // A null PokerGame means the option accepts any game type.
                if (displayOptions.PokerGame.HasValue && displayOptions.PokerGame != hand.PokerGame)
                {
                    return false;
                }

                // handsCount is the player's hand count, checked against the option's sample-size
                // range.
                if (!displayOptions.HandsRange.Contains(handsCount, FloatTolerance))
                {
                    return false;
                }

                if (displayOptions.IsInPositionToHero)
                {
                    // Relative position is computed from the estimated next-hand seats and active
                    // player count. This lets it reflect the table as it will be, not as it was.
                    if (hero == null || !player.EstimatedPositionInNextHand.IsInPosition(hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand, hand.HasStraddle))
                    {
                        return false;
                    }
                }

                if (displayOptions.IsOutOfPositionToHero)
                {
                    if (hero == null || player.EstimatedPositionInNextHand.IsInPosition(hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand, hand.HasStraddle))
                    {
                        return false;
                    }
                }

                if (displayOptions.IsReg && playerIsFish)
                {
                    return false;
                }

                if (displayOptions.IsFish && !playerIsFish)
                {
                    return false;
                }

                // Unlike HitsInitialOptions, the preflop position test here compares the two
                // estimated position values numerically. It therefore relies on the declared order
                // of the Positions values, not on StraddleHelper.
                if (displayOptions.IsInPositionToHeroPreflop)
                {
                    if (hero == null || player.EstimatedPositionInNextHand >= hero.EstimatedPositionInNextHand)
                    {
                        return false;
                    }
                }

                if (displayOptions.IsOutOfPositionToHeroPreflop)
                {
                    if (hero == null || player.EstimatedPositionInNextHand <= hero.EstimatedPositionInNextHand)
                    {
                        return false;
                    }
                }

                // A null room list means no room restriction. A non-null list must contain the
                // hand's room, or must not contain it, depending on which list it is.
                if (displayOptions.IncludingRooms != null)
                {
                    if (!displayOptions.IncludingRooms.Contains(hand.Room))
                    {
                        return false;
                    }
                }

                if (displayOptions.ExcludingRooms != null)
                {
                    if (displayOptions.ExcludingRooms.Contains(hand.Room))
                    {
                        return false;
                    }
                }

                if (displayOptions.IsNotPacific)
                {
                    if (hand.Room == Rooms.Pacific)
                    {
                        return false;
                    }
                }

                // A bounded range applies only to the first player to act. The value is compared
                // in BB or in M, as IsEffStackOnFirstActionInBB selects.
                if (!displayOptions.EffStackOnFirstActionRange.IsZeroToInf)
                {
                    if (!player.IsFirstToActInHand)
                    {
                        return false;
                    }

                    if (!displayOptions.EffStackOnFirstActionRange.Contains(displayOptions.IsEffStackOnFirstActionInBB ? player.EffInitialStacksizeInBB : player.EffInitialStacksizeInM, FloatTolerance))
                    {
                        return false;
                    }
                }

                if (displayOptions.PlayerPostedStraddle)
                {
                    if (!player.PostedStraddle)
                    {
                        return false;
                    }
                }

                // The hero must have posted the straddle. A hand with no straddle poster fails.
                if (displayOptions.HeroPostedStraddle)
                {
                    if (hand.PlayerOnStraddle != null)
                    {
                        if (!hand.PlayerOnStraddle.IsHero)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                // The remaining range checks must all pass at once. Stacks are converted to BB or
                // M by dividing the estimated next-hand stack by the hand's big blind or M before
                // rounding. For example, a 5000 stack with a 100 big blind gives 50 BB. Positions
                // is a flag set, so the & tests whether the player's position is among the allowed
                // ones.
                if (displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount, FloatTolerance)
                    && displayOptions.BBRange.Contains(hand.BBAmount, FloatTolerance)
                    && (displayOptions.Position & player.EstimatedPositionInNextHand) > 0
                    && (hero == null && displayOptions.HerosPosition == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB)
                        || hero != null && (displayOptions.HerosPosition & hero.EstimatedPositionInNextHand) > 0)
                    && displayOptions.InitialStacksizeInMRange.Contains((player.EstimatedInitialStackInNextHand / hand.M).RoundDeviation(), FloatTolerance)
                    && displayOptions.InitialStacksizeInBBRange.Contains((player.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation(), FloatTolerance)
                    && displayOptions.Chipsum.Contains(hand.Chipsum, FloatTolerance)
                    && (displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf || (hero != null && displayOptions.EffInitialStackVsHeroInBB.Contains((Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.BBAmount).RoundDeviation(), FloatTolerance)))
                    && (displayOptions.EffInitialStackVsHeroInM.IsZeroToInf || (hero != null && displayOptions.EffInitialStackVsHeroInM.Contains((Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.M).RoundDeviation(), FloatTolerance)))
                    && (displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf || (hero != null && displayOptions.HerosInitialStacksizeInBBRange.Contains((hero.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation(), FloatTolerance)))
                    && (displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf || (hero != null && displayOptions.HerosInitialStacksizeInMRange.Contains((hero.EstimatedInitialStackInNextHand / hand.M).RoundDeviation(), FloatTolerance)))
                    && displayOptions.EffInitialStacksizeInBBRange.Contains((player.EstimatedEffInitialStackInNextHand / hand.BBAmount).RoundDeviation(), FloatTolerance)
                    && displayOptions.EffInitialStacksizeInMRange.Contains((player.EstimatedEffInitialStackInNextHand / hand.M).RoundDeviation(), FloatTolerance)
                        )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Hand-level part of the initial checks. It uses the player's actual position and the
        /// stack sizes already computed for this hand, and returns true only if every range and
        /// position condition holds.
        /// </summary>
        private static bool HandHitsInitialOptions(DisplayOptions displayOptions, Hand hand, PlayerInHand player, PlayerInHand hero, int playerHandsCount)
        {
            if (displayOptions.IsIgnored)
            {
                return false;
            }

            if (displayOptions.PokerGame.HasValue && displayOptions.PokerGame != hand.PokerGame)
            {
                return false;
            }

            // Positions is a flag set, so & > 0 means the player's actual position is among the
            // option's allowed positions.
            if (displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount, FloatTolerance)
                && displayOptions.BBRange.Contains(hand.BBAmount, FloatTolerance)
                && (displayOptions.Position & player.Position) > 0
                && ((hero == null || hero.IsSittingOut) && displayOptions.HerosPosition == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB)
                    || hero != null && (displayOptions.HerosPosition & hero.Position) > 0)
                && displayOptions.InitialStacksizeInMRange.Contains(player.InitialStacksizeInM, FloatTolerance)
                && displayOptions.InitialStacksizeInBBRange.Contains(player.InitialStacksizeInBB, FloatTolerance)
                && displayOptions.EffInitialStacksizeInMRange.Contains(player.EffInitialStacksizeInM, FloatTolerance)
                && displayOptions.EffInitialStacksizeInBBRange.Contains(player.EffInitialStacksizeInBB, FloatTolerance)
                && displayOptions.EffInitialStackAmongNextPlayersInBB.Contains(player.EffStackAmongNextPlayersInBB, FloatTolerance)
                && displayOptions.EffInitialStackAmongNextPlayersInM.Contains(player.EffStackAmongNextPlayersInM, FloatTolerance)
                && displayOptions.HandsRange.Contains(playerHandsCount, FloatTolerance))
            {
                if (displayOptions.IsInPositionToHero)
                {
                    if (hero == null || !player.Position.IsInPosition(hero.Position, hand.ActivePlayersCount, hand.HasStraddle))
                    {
                        return false;
                    }
                }

                if (displayOptions.IsOutOfPositionToHero)
                {
                    if (hero == null || player.Position.IsInPosition(hero.Position, hand.ActivePlayersCount, hand.HasStraddle))
                    {
                        return false;
                    }
                }

                // With a hero, the hero's BB stack must be in range. Without one, the range must
                // be unbounded. The M check below follows the same rule and decides the result.
                if (hero != null
                        ? !displayOptions.HerosInitialStacksizeInBBRange.Contains(hero.InitialStacksizeInBB, FloatTolerance)
                        : !displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf)
                {
                    return false;
                }

                if (hero != null && displayOptions.HerosInitialStacksizeInMRange.Contains(hero.InitialStacksizeInM, FloatTolerance)
                    || hero == null && displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Player-level part of the initial checks. It covers reg or fish type, straddle
        /// conditions, effective stack against the hero, chip sum, rooms and effective stack on
        /// first action. The first failing condition returns false.
        /// </summary>
        private static bool PlayerHitsInitialOptions(DisplayOptions displayOptions, PlayerInHand player, Hand hand, bool playerIsFish, PlayerInHand hero)
        {
            if (displayOptions.IsReg && playerIsFish)
            {
                return false;
            }

            if (displayOptions.IsFish && !playerIsFish)
            {
                return false;
            }

            if (displayOptions.HandHasStraddle && !hand.HasStraddle)
            {
                return false;
            }

            if (displayOptions.HandHasNotStraddle && hand.HasStraddle)
            {
                return false;
            }

            if (displayOptions.PlayerPostedStraddle)
            {
                if (!player.PostedStraddle)
                {
                    return false;
                }
            }

            if (displayOptions.PlayerNotPostedStraddle && player.PostedStraddle)
            {
                return false;
            }

            // The hero must be the one on the straddle. A hand with no straddle poster fails.
            if (displayOptions.HeroPostedStraddle)
            {
                if (hand.PlayerOnStraddle != null)
                {
                    if (!hand.PlayerOnStraddle.IsHero)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            if (displayOptions.HeroNotPostedStraddle && hand.PlayerOnStraddle != null && hand.PlayerOnStraddle.IsHero)
            {
                return false;
            }

            // The effective stack against the hero is the smaller of the two initial stacks. For
            // example, a player on 40 BB against a hero on 100 BB is checked as 40. A bounded
            // range fails when there is no hero.
            if (!displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf
                && (hero == null || !displayOptions.EffInitialStackVsHeroInBB.Contains(Math.Min(player.InitialStacksizeInBB, hero.InitialStacksizeInBB), FloatTolerance)))
            {
                return false;
            }

            if (!displayOptions.EffInitialStackVsHeroInM.IsZeroToInf
                && (hero == null || !displayOptions.EffInitialStackVsHeroInM.Contains(Math.Min(player.InitialStacksizeInM, hero.InitialStacksizeInM), FloatTolerance)))
            {
                return false;
            }

            // Room filters are only reached when the chip sum is in range. A chip sum outside the
            // range falls through to false.
            if (displayOptions.Chipsum.Contains(hand.Chipsum, FloatTolerance))
            {
                if (displayOptions.IncludingRooms != null)
                {
                    if (!displayOptions.IncludingRooms.Contains(hand.Room))
                    {
                        return false;
                    }
                }

                if (displayOptions.ExcludingRooms != null)
                {
                    if (displayOptions.ExcludingRooms.Contains(hand.Room))
                    {
                        return false;
                    }
                }

                if (displayOptions.IsNotPacific)
                {
                    if (hand.Room == Rooms.Pacific)
                    {
                        return false;
                    }
                }

                // An unbounded first-action range always passes. Otherwise the player must act
                // first and the effective stack must lie in the range, in BB or M as configured.
                if (displayOptions.EffStackOnFirstActionRange.IsZeroToInf
                    || (player.IsFirstToActInHand && displayOptions.EffStackOnFirstActionRange.Contains(displayOptions.IsEffStackOnFirstActionInBB ? player.EffInitialStacksizeInBB : player.EffInitialStacksizeInM, FloatTolerance)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Applies the live conditions to the player's dynamic display data. A null options object
        /// imposes nothing and matches, while a null data object with options present never
        /// matches. The null check on options must come first, because IsIgnored is read from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsDynamicOptions(DisplayOptions options, PlayerDynamicDisplayData data)
        {
            if (options == null)
            {
                return true;
            }

            if (options.IsIgnored)
            {
                return false;
            }

            if (data == null)
            {
                return false;
            }

            // In OR mode any one required filter being hit is enough. Otherwise every required
            // filter must appear in the player's hit filter ids. An empty list skips the check.
            if (options.FiltersToHit.Count > 0)
            {
                if (options.IsIncludingFiltersOR)
                {
                    if (!options.FiltersToHit.Any(x => data.HitedDisplayFiltersIds.Contains(x)))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!options.FiltersToHit.All(x => data.HitedDisplayFiltersIds.Contains(x)))
                    {
                        return false;
                    }
                }
            }

            // In OR mode, hitting any excluded filter hides the option. In AND mode it is hidden
            // only when all of them are hit. For example, excluding {3,5} with only 3 hit hides in
            // OR mode but not in AND mode.
            if (options.ExcludingFilters.Count > 0)
            {
                if (options.IsExcludingFiltersOR)
                {
                    if (options.ExcludingFilters.Any(x => data.HitedDisplayFiltersIds.Contains(x)))
                    {
                        return false;
                    }
                }
                else
                {
                    if (options.ExcludingFilters.All(x => data.HitedDisplayFiltersIds.Contains(x)))
                    {
                        return false;
                    }
                }
            }

            // A folded player is hidden if either this option or the global HUD setting asks for
            // it.
            if ((options.HideWhenPlayerFolded || ConfigHudGeneral.I.HideHudIfFolded) && data.IsFolded)
            {
                return false;
            }

            // The full 2-to-10 range is treated as no restriction. Only a narrower range is
            // compared against the live players-left count.
            if (!options.PlayersLeftRange.IsFrom2To10
                && !options.PlayersLeftRange.Contains(data.PlayersLeftCount, FloatTolerance))
            {
                return false;
            }

            // A bounded first-action range fails when no BB value has been recorded. When one is,
            // the value is taken in BB or M as the option selects.
            if (options.EffStackOnFirstActionRange.IsZeroToInf
                || (data.EffStackOnFirstActionInBB != null && options.EffStackOnFirstActionRange.Contains(options.IsEffStackOnFirstActionInBB ? data.EffStackOnFirstActionInBB.Value : data.EffStackOnFirstActionInM.Value, FloatTolerance)))
            {
                // The same rule applies to the effective stack among players who put money in
                // voluntarily, with its own BB or M switch.
                if (options.EffStackOnFirstActionAmongVpipedRange.IsZeroToInf
                    || (data.EffStackOnFirstActionAmongVpipedInBB != null && options.EffStackOnFirstActionAmongVpipedRange.Contains(options.IsEffStackOnFirstActionAmongVpipedInBB ?
                            data.EffStackOnFirstActionAmongVpipedInBB.Value : data.EffStackOnFirstActionAmongVpipedInM.Value, FloatTolerance)))
                {
                    // Each action flag, when set, requires the player to have taken that preflop
                    // action in the current hand.
                    if (options.IsPlayerDid3bet && !data.Did3betPreflop)
                    {
                        return false;
                    }

                    if (options.IsPlayerDidCall3bet && !data.Called3betPreflop)
                    {
                        return false;
                    }

                    if (options.IsPlayerDidCallOpenRaise && !data.CalledOpenRaisePreflop)
                    {
                        return false;
                    }

                    if (options.IsPlayerDidOpenRaise && !data.OpenRaisedPreflop)
                    {
                        return false;
                    }

                    if (options.IsHuOnFlop && !data.IsHeadsUpOnFlop)
                    {
                        return false;
                    }

                    // Each street flag that is off hides the option while the hand is on that
                    // street.
                    if (!options.ShowOnPreflop && data.CurrentStreet == Streets.Preflop)
                    {
                        return false;
                    }

                    if (!options.ShowOnFlop && data.CurrentStreet == Streets.Flop)
                    {
                        return false;
                    }

                    if (!options.ShowOnTurn && data.CurrentStreet == Streets.Turn)
                    {
                        return false;
                    }

                    if (!options.ShowOnRiver && data.CurrentStreet == Streets.River)
                    {
                        return false;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Extension that checks a stat's opportunity count against the option's opportunities
        /// range. The option's own filter id is used when it is non-zero, and the context filter id
        /// otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsOpportunities(this DisplayOptions displayOptions, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            // With neither a filter id on the option nor a context filter, there is nothing to
            // count and the check passes.
            if (displayOptions.OpportuniesFilterId == 0 && contextFilterId == 0)
            {
                return true;
            }

            if (displayOptions.Opportunities.IsZeroToInf)
            {
                return true;
            }

            // Without stat data the count is taken as zero. The option passes only if its range
            // includes 0.
            if (gameTypeStatData == null)
            {
                return displayOptions.Opportunities.Contains(0, FloatTolerance);
            }

            // For example, with OpportuniesFilterId 0 and contextFilterId 7, the opportunities for
            // filter 7 are tested against the range.
            return displayOptions.Opportunities.Contains(gameTypeStatData.GetOpportunities(displayOptions.OpportuniesFilterId == 0 ? contextFilterId : displayOptions.OpportuniesFilterId), FloatTolerance);
        }
    }
}
