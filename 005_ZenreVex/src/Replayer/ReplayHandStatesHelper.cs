/*
 * Builds the ordered list of snapshots that a hand replayer steps through: an opening state from
 * posted blinds, straddles and antes, one state per recorded action, a board-dealing state between
 * streets and a final showdown state. Each new state starts from clones of the previous state's
 * seats, and only the seat that just acted is then changed. After each street, equities are
 * computed for states where at least two unfolded seats show cards. Runs of preflop folds are then
 * merged, states are numbered, and seats may be rotated so the hero sits at the room's preferred
 * seat.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Holds no state; both methods are static, and GetStates calls GetInitialSeatState once per
    /// player.
    /// </summary>
    public class ReplayHandStatesHelper
    {
        /// <summary>
        /// Returns states in playback order; a null nicknameOnPrefSeat skips the preferred-seat
        /// rotation at the end, and the same nickname decides which config flag controls card
        /// visibility.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ReplayerHandState> GetStates(Hand hand, string nicknameOnPrefSeat)
        {
            var states = new List<ReplayerHandState>();

            // PotOdds is set only when the hand has a first action; otherwise the opening state
            // has none.
            var firstState = new ReplayerHandState
            {
                InitialPot = hand.GetInitialPot(),
                Pot = hand.M,
                PotInBB = hand.M / hand.BBAmount,
                Street = Streets.Preflop,
                IsFirstState = true,
                PotOdds = hand.FirstAction != null ? new PotOdds(hand.FirstAction.AmountToCall, hand.FirstAction.EffPotBeforeAction) : null
            };

            // Seats keep the order of hand.Players, which the renumbering below relies on when it
            // uses list indexes.
            firstState.Seats = hand.Players.Select(x => GetInitialSeatState(x, hand, firstState, nicknameOnPrefSeat)).ToList();

            var switchSeats = false;

            // Seat numbers here are already zero-based. If any falls outside 0..TableSize-1, every
            // seat is renumbered by its player's list index. For example, with TableSize 6, a
            // recorded seat 9 becomes 8 and triggers this. switchSeats then blocks the later hero
            // rotation.
            if (firstState.Seats.Any(x => x.SeatNmb < 0 || x.SeatNmb >= hand.TableSize))
            {
                switchSeats = true;

                foreach (var seat in firstState.Seats)
                {
                    seat.SeatNmb = hand.Players.IndexOf(seat.Player);
                }
            }

            firstState.InitialPotInBB = firstState.InitialPot / hand.BBAmount;
            states.Add(firstState);

            // Each new state is cloned from prevHandState, so this reference must move forward
            // after every added state.
            var prevHandState = firstState;
            ReplayerHandState currentHandState = null;

            ActionInHand lastAction = null;
            // Set once the run-it-twice dealing screen is added; the next street then goes
            // straight to the final state.
            var isCustomStacksAtShowdown = false;

            foreach (var streetData in hand.StreetDatas)
            {
                for (var i = 0; i < streetData.Actions.Count; i++)
                {
                    lastAction = streetData.Actions[i];

                    // Null at the end of a street, so no seat is marked active in that street's
                    // last action state.
                    var nextAction = streetData.Actions.Count > i + 1 ? streetData.Actions[i + 1] : null;

                    currentHandState = new ReplayerHandState
                    {
                        BoardCards = hand.GetCardsOnBoard(streetData.Street),
                        InitialPot = streetData.Street == Streets.Preflop ? hand.GetInitialPot() : streetData.InitialPot,
                        Street = streetData.Street,
                        LastActionInHand = lastAction,
                    };

                    // The seat that acts next is the only one marked active, and last-action flags
                    // from the previous state are cleared.
                    currentHandState.Seats = prevHandState.Seats.Select(x => x.Clone().SetIsActive(nextAction != null && nextAction.Nickname == x.Nickname).SetDidActionLast(false).SetParenHandState(currentHandState)).ToList();

                    currentHandState.InitialPotInBB = currentHandState.InitialPot / hand.BBAmount;

                    var actionSeat = currentHandState.GetSeatState(lastAction.Nickname);

                    actionSeat.LastAction = lastAction;
                    // A raise amount is taken as the player's total for the street, so it is
                    // subtracted from the street's starting stack; other actions are incremental.
                    // Example: start 100, bet 10 leaves 90, then a raise to 30 leaves 100 - 30 =
                    // 70, not 60.
                    actionSeat.Stacksize = lastAction.Type == ActionTypes.Raise ? actionSeat.InitialStacksizeOnStreet - lastAction.AmountEff : actionSeat.Stacksize - lastAction.AmountEff;
                    actionSeat.StacksizeInBB = actionSeat.Stacksize / hand.BBAmount;
                    actionSeat.IsFolded = lastAction.Type == ActionTypes.Fold;

                    var playerInHand = hand.FindPlayer(lastAction.Nickname);

                    // Cards show only for an unfolded player with known cards, gated by the hero
                    // or opponents setting.
                    actionSeat.IsCardsVisible = !actionSeat.IsFolded && playerInHand.PocketCards != null && (playerInHand.Nickname == nicknameOnPrefSeat ? ConfigReplayer.I.ShowHerosCards : ConfigReplayer.I.ShowOpponentsCards);
                    // Folded seats are neither visible nor hidden.
                    actionSeat.IsCardsHidden = !actionSeat.IsCardsVisible && !actionSeat.IsFolded;
                    actionSeat.LastActionType = lastAction.Type;
                    // Same rule as the stack: a raise replaces the street bet (10 then raise to 30
                    // gives 30), while calls and bets add to it.
                    actionSeat.BetAmount = lastAction.Type == ActionTypes.Raise ? lastAction.AmountEff : actionSeat.BetAmount + lastAction.AmountEff;
                    actionSeat.BetAmountInBB = actionSeat.BetAmount / hand.BBAmount;
                    actionSeat.DidActionLast = true;
                    actionSeat.IsActive = false;

                    // The state is added before its pot is set; the list holds the same object, so
                    // the later assignments still show.
                    states.Add(currentHandState);
                    prevHandState = currentHandState;

                    // Preflop, the blind and straddle amounts are taken off the street's initial
                    // pot and every seat's current bet is added. A seat that posted a big blind
                    // out of queue has one big blind removed from its bet, matching the extra big
                    // blind added to its opening bet in GetInitialSeatState.
                    currentHandState.Pot = streetData.Street == Streets.Preflop ?
                                            streetData.InitialPot - hand.BBAmount - hand.SBAmount - hand.Straddle + currentHandState.Seats.Sum(x => x.BetAmount - (hand.FindPlayer(x.Nickname).PostedBigBlindOutOfQueue ? hand.BBAmount : 0)) :
                                            streetData.InitialPot + currentHandState.Seats.Sum(x => x.BetAmount);

                    currentHandState.PotInBB = currentHandState.Pot / hand.BBAmount;

                    // Pot odds are kept only when the next player faces a nonzero call; otherwise
                    // PotOdds stays null.
                    if (nextAction != null && !nextAction.AmountToCall.IsAlmostZero())
                    {
                        currentHandState.PotOdds = new PotOdds(nextAction.AmountToCall, nextAction.EffPotBeforeAction);
                    }
                }

                // Covers every state of this street, including the board-dealing state that opened
                // it.
                foreach (var handState in states.Where(x => x.Street == streetData.Street))
                {
                    // Only seats whose cards are shown count, so equity never reveals hidden
                    // cards.
                    var activePlayers = handState.Seats.Where(x => !x.IsFolded && x.IsCardsVisible && x.PocketCards != null).ToList();

                    // With fewer than two such seats no equity is computed and earlier values stay
                    // as cloned.
                    if (activePlayers.Count < 2)
                    {
                        continue;
                    }

                    // When the board was run twice on an earlier street, equity is the mean over
                    // both final boards, e.g. 100 and 0 give 50.
                    if (hand.ContainsRunItTwice && hand.RunItTwiceBoard.RunItTwiceStreet < streetData.Street)
                    {
                        var equitiesFirst = hand.IsOmaha ?
                        AllinEvHelperNew.CalculateAllinEquityOmaha(activePlayers.Select(x => x.PocketCards).ToList(), hand.RunItTwiceBoard.FinalBoard1.GetCards()) :
                        AllinEvHelperNew.CalculateAllinEquityHoldem(activePlayers.Select(x => x.PocketCards).ToList(), hand.RunItTwiceBoard.FinalBoard1.GetCards());

                        var equitiesSecond = hand.IsOmaha ?
                        AllinEvHelperNew.CalculateAllinEquityOmaha(activePlayers.Select(x => x.PocketCards).ToList(), hand.RunItTwiceBoard.FinalBoard2.GetCards()) :
                        AllinEvHelperNew.CalculateAllinEquityHoldem(activePlayers.Select(x => x.PocketCards).ToList(), hand.RunItTwiceBoard.FinalBoard2.GetCards());

                        // The equity lists are indexed in the same order as activePlayers.
                        for (var i = 0; i < equitiesFirst.Count; i++)
                        {
                            activePlayers[i].EquityPercents = (equitiesFirst[i] + equitiesSecond[i]) / 2;
                        }

                        continue;
                    }

                    var equities = hand.IsOmaha ?
                        AllinEvHelperNew.CalculateAllinEquityOmaha(activePlayers.Select(x => x.PocketCards).ToList(), hand.GetCardsOnBoard(streetData.Street)) :
                        AllinEvHelperNew.CalculateAllinEquityHoldem(activePlayers.Select(x => x.PocketCards).ToList(), hand.GetCardsOnBoard(streetData.Street));

                    for (var i = 0; i < equities.Count; i++)
                    {
                        activePlayers[i].EquityPercents = equities[i];
                    }
                }

                var nextStreetData = hand.StreetDatas.NextTo(streetData);

                // A following street gets a board-dealing state; otherwise, or after the
                // run-it-twice screen, the final state is built and the loop ends.
                if (nextStreetData != null && !isCustomStacksAtShowdown)
                {
                    // The run-it-twice screen shows the shared base board plus both runouts and is
                    // labelled River.
                    var isDealingRunItTwiceScreen = hand.ContainsRunItTwice && hand.RunItTwiceBoard.RunItTwiceStreet == streetData.Street;

                    var newState = new ReplayerHandState
                    {
                        BoardCards = isDealingRunItTwiceScreen ? hand.RunItTwiceBoard.BaseBoard?.GetCards() : hand.GetCardsOnBoard(nextStreetData.Street),
                        Pot = nextStreetData.InitialPot,
                        PotInBB = nextStreetData.InitialPot / hand.BBAmount,
                        InitialPot = nextStreetData.InitialPot,
                        InitialPotInBB = nextStreetData.InitialPotInBB,
                        IsBoardDealingState = true,
                        Street = isDealingRunItTwiceScreen ? Streets.River : nextStreetData.Street,
                        LastActionInHand = lastAction,
                        RunItTwiceBoardState = !isDealingRunItTwiceScreen ? null : new ReplayerRunItTwiceBoardState
                        {
                            FirstRunCards = hand.RunItTwiceBoard.RunnedCards1.GetCards(),
                            SecondRunCards = hand.RunItTwiceBoard.RunnedCards2.GetCards()
                        }
                    };

                    isCustomStacksAtShowdown = isDealingRunItTwiceScreen;

                    newState.Seats = prevHandState.Seats.Select(x => x.Clone().SetParenHandState(newState)).ToList();

                    states.Add(newState);

                    // Bets reset for the new street, and InitialStacksizeOnStreet takes the
                    // current stack so the raise rule above measures from it.
                    foreach (var x in newState.Seats)
                    {
                        x.BetAmount = 0;
                        x.BetAmountInBB = 0;
                        // Only the first actor of the next street is active; a street with no
                        // actions leaves every seat inactive.
                        x.IsActive = nextStreetData.Actions.FirstOrDefault()?.Nickname == x.Nickname;
                        x.DidActionLast = false;
                        x.InitialStacksizeOnStreet = x.Stacksize;
                    }

                    prevHandState = newState;
                }
                else
                {
                    // The final state keeps the run-it-twice runouts of the previous state, if
                    // any.
                    var sdHandState = new ReplayerHandState
                    {
                        BoardCards = hand.ContainsRunItTwice ? hand.RunItTwiceBoard.BaseBoard?.GetCards() : hand.Board?.GetCards(),
                        RunItTwiceBoardState = prevHandState.RunItTwiceBoardState,
                        InitialPot = hand.FinalPotSize,
                        InitialPotInBB = hand.FinalPotSizeInBB,
                        IsFinalState = true,
                        Street = prevHandState.Street,
                    };

                    states.Add(sdHandState);

                    // BetAmount is reused to show each player's winnings, and any returned bet
                    // goes back into the stack.
                    foreach (var seat in prevHandState.Seats.Select(x => x.Clone().SetParenHandState(sdHandState).SetDidActionLast(false)))
                    {
                        seat.IsActive = false;
                        seat.BetAmount = seat.Player.PotWonAtSd;
                        seat.BetAmountInBB = seat.Player.PotWonAtSd / hand.BBAmount;
                        seat.IsCardsVisible = seat.PocketCards != null;
                        seat.IsChipsReturnedAtEnd = seat.Player.ReturnedBet > 0;
                        seat.AmountInWonPot = seat.Player.PotWonAtSd;
                        seat.Stacksize += seat.Player.ReturnedBet;
                        seat.StacksizeInBB = seat.Stacksize / hand.BBAmount;

                        sdHandState.Seats.Add(seat);
                    }

                    // No further streets are read once the final state exists.
                    break;
                }
            }

            // i1 counts consecutive preflop folds by players who did not VPIP.
            var i1 = 0;
            ReplayerHandState firstFoldedState = null;

            // The filter is copied to a list so that removing states inside the loop does not
            // disturb enumeration.
            foreach (var state in states.Where(x => !x.IsFirstState && !x.IsFinalState && x.Street == Streets.Preflop).ToList())
            {
                // Every action state has one seat with DidActionLast set, the actor of that state.
                var actionSeat = state.Seats.First(x => x.DidActionLast);

                // Any other action, or a fold by a VPIP player, ends the current run of folds.
                if (actionSeat.LastActionType != ActionTypes.Fold || actionSeat.Player.DidVpip)
                {
                    i1 = 0;
                    continue;
                }

                if (i1 == 0)
                {
                    firstFoldedState = state;
                }
                else
                {
                    // Later folds in a run are copied into the run's first fold state at the same
                    // seat index, and their own states are removed. Three folds in a row thus show
                    // as one state with all three folded.
                    firstFoldedState.Seats[state.Seats.IndexOf(x => x.Nickname == actionSeat.Nickname)] = actionSeat;
                    states.Remove(state);
                }

                i1++;
            }


            // Indexes are assigned after merging, so they run 0..Count-1 without gaps.
            for (var i = 0; i < states.Count; i++)
            {
                states[i].StateIndex = i;
            }

            // No rotation after the fallback renumbering, since seat numbers then no longer match
            // the table.
            if (nicknameOnPrefSeat != null && !switchSeats)
            {
                var heroesPlayer = hand.FindPlayer(nicknameOnPrefSeat);
                var preferedSeat = ConfigRooms.I.GetPreferedSeat(hand.TableSize, hand.Room);

                // A preferred seat of 0 means no rotation.
                if (preferedSeat != 0)
                {
                    // Shift is the preferred seat minus the hero's recorded seat number, applied
                    // to the zero-based seat states.
                    var shiftValue = preferedSeat - heroesPlayer.SeatNmb;

                    if (shiftValue != 0)
                    {
                        foreach (var state in states)
                        {
                            for (var i = 0; i < state.Seats.Count; i++)
                            {
                                var seat = state.Seats[i];

                                seat.SeatNmb += shiftValue;

                                // Seats wrap around the table by one table length. Example:
                                // TableSize 6 and shift -2 move seat 1 to -1, then to 5.
                                if (seat.SeatNmb >= hand.TableSize)
                                {
                                    seat.SeatNmb -= hand.TableSize;
                                }
                                else if (seat.SeatNmb < 0)
                                {
                                    seat.SeatNmb = hand.TableSize + seat.SeatNmb;
                                }
                            }

                            state.Seats.Shift(shiftValue);
                        }
                    }
                }
            }

            return states;
        }

        /// <summary>
        /// Builds one player's seat for the opening state, with blinds and straddle already posted
        /// and ante removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReplayerSeatState GetInitialSeatState(PlayerInHand player, Hand hand, ReplayerHandState handState, string nicknameOnPreferedSeat)
        {
            // Heads-up, the small blind is marked as dealer. The opening bet sums every blind and
            // straddle the player posted, and seat numbers become zero-based.
            var seatState = new ReplayerSeatState
            {
                Nickname = player.Nickname,
                PocketCards = player.PocketCards,
                IsDealer = hand.Players.Count > 2 ? player.Position == Positions.BTN : player.Position == Positions.SB,
                BetAmount = player.PostedBigBlindAmount + player.PostedSmallBlindAmount + (player.PostedBigBlindOutOfQueue ? hand.BBAmount : 0) + (player.PostedStraddle ? hand.Straddle : 0),
                SeatNmb = player.SeatNmb - 1,
                ParentHandState = handState
            };

            // Stack after posting and ante, floored at 0; e.g. 50 with bet 2 and ante 1 gives 47.
            seatState.Stacksize = Math.Max(0, player.InitialStacksize - seatState.BetAmount - hand.Ante);
            // The active seat is the non-sitting-out player whose Position has the largest numeric
            // value.
            seatState.IsActive = player == hand.Players.Where(x => !x.IsSittingOut).WithMaxValue(x => (int)x.Position);
            seatState.BetAmountInBB = seatState.BetAmount / hand.BBAmount;
            seatState.StacksizeInBB = seatState.Stacksize / hand.BBAmount;
            seatState.IsCardsVisible = seatState.PocketCards != null && (player.Nickname == nicknameOnPreferedSeat ? ConfigReplayer.I.ShowHerosCards : ConfigReplayer.I.ShowOpponentsCards);
            seatState.IsCardsHidden = !seatState.IsCardsVisible;
            seatState.Player = player;
            // The street-start stack removes only the ante, so a preflop raise total is measured
            // including the posted blind.
            seatState.InitialStacksizeOnStreet = player.InitialStacksize - hand.Ante;

            // The first HUD-integrated alias that contains this player decides the key; without
            // one the single player's key is used.
            var playerAlias = Workflow.Get<Repository<PlayerAlias>>().ListObjects
                .FirstOrDefault(x => x.IntegrateIntoHud && x.Players.Contains(player.ToNicknameRoom(hand.Room)));

            var key = playerAlias == null ?
                                     PlayerAliasKey.FromSinglePlayer(player.ToNicknameRoom(hand.Room)) :
                                     PlayerAliasKey.FromAlias(playerAlias.Id);

            // A missing provider, marker or color leaves ColorMarker null.
            seatState.ColorMarker = Workflow.Get<IColorMarkersProvider>()
                ?.GetMarker(key, hand.GameTypeOption)
                ?.ColorMarker?.Color;

            return seatState;
        }
    }
}
