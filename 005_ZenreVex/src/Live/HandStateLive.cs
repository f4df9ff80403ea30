/*
 * Rebuilds one poker hand, step by step, from a series of observed hand frames. It can also be
 * built from a recorded Hand and turned back into one. FromInitialHandFrame creates the state, and
 * then each new frame goes to HandleHandFrame. HandleHandFrame calls ExtractLiveAction again and
 * again, and that method works out the next deal, action, shown cards or summary by comparing the
 * stored state with the frame. Each item it finds is applied through the matching Handle method
 * and also stored on the current frame of FramesSet. FromHand, ToHandUnprocessed and
 * CompareOrThrow convert between this state and a Hand, or check that two states agree.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Live.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using CalsaLiaLive;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
    /// <summary>
    /// Mutable state of one hand. Street, PotState and StreetStatesSet stay unset after
    /// FromInitialHandFrame until HandleHandFrame first finds that blinds, positions and antes are
    /// in place.
    /// </summary>
    public class HandStateLive
    {
        public HandInfo Info;
        public PlayersStatesSetLive PlayersStatesSet;
        public PotStateLive PotState;
        public BoardStateLive BoardState;
        public Streets Street;
        public StreetStatesSet StreetStatesSet;
        public HandStateFramesSet FramesSet;
        /// <summary>
        /// Once true it stays true, because HandleHandFrame only ORs new frame completion into it.
        /// </summary>
        public bool IsHandCompleted;

        public Session Log;

        /// <summary>
        /// Preflop, a check is open only to the straddler when there is a straddle, or else to a
        /// big-blind poster. In both cases no bet may be above Info.MaxBlindAmount; for example,
        /// with a big blind of 2 and no raise, all bets are at most 2, so the check is allowed.
        /// After the flop, a check is possible exactly when a bet is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsCheckPossible(PlayerInfo player)
        {
            if (Street != Streets.Preflop)
                return IsBetPossible;

            if (Info.HasStraddle && !player.PostedStraddle)
                return false;

            if (Info.HasStraddle ||
                player.PostedBigBlind ||
                player.PostedBigBlindOutOfQueue)
                return PlayersStatesSet.EnumeratePlayerStates.All(x => x.BetAmount.IsLessOrEqual(Info.MaxBlindAmount));

            return false;
        }

        /// <summary>
        /// Always false preflop, because the blinds already count as bets. After the flop it is
        /// true only while every player's bet on the street is almost zero.
        /// </summary>
        public bool IsBetPossible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (Street == Streets.Preflop)
                    return false;

                return PlayersStatesSet.EnumeratePlayerStates.All(x => x.BetAmount.IsAlmostZero());
            }
        }

        /// <summary>
        /// The frame's hand info is cloned, so later changes to the frame do not reach Info. Street
        /// keeps its default value until a deal is handled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandStateLive FromInitialHandFrame(HandFrame handFrame, Session log = null)
        {
            return new HandStateLive
            {
                Info = handFrame.HandInfo.Clone(),
                PlayersStatesSet = PlayersStatesSetLive.FromInitialHandFrame(handFrame),
                BoardState = new BoardStateLive(),
                FramesSet = new HandStateFramesSet { Frames = new List<HandStateFrame>() },
                Log = log
            };
        }

        /// <summary>
        /// Removing players who left has to happen before FillPositions, so that positions are
        /// worked out only from players still seated. Extracted items are attached to
        /// FramesSet.CurrentFrame after the frame has been handed to FramesSet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleHandFrame(HandFrame handFrame)
        {
            if (handFrame == null)
                throw new ArgumentNullException("handFrame");
            if (PlayerRemoved(handFrame))
                PlayersStatesSet.RemoveLeftPlayers(handFrame);
            PlayersStatesSet.FillPositions(handFrame.Dealer?.Player.SeatNmb, handFrame.HandInfo.HasStraddle, handFrame.HandInfo.TableSize);
            FramesSet.HandleReceivedFrame(handFrame);

            // Until blinds, positions and antes can be seen, the frame is recorded but no actions
            // are read from it.
            if (!IsRiverLiveState())
                return;

            // One frame can show several steps at once, such as several actions and a deal. The
            // limit stops a loop that never ends when the state and the frame cannot be
            // reconciled: the 21st extraction throws.
            const int extractedActionsLimit = 20;

            int extractedActionsCount = 0;
            if (StreetStatesSet == null)
                StreetStatesSet = new StreetStatesSet { StreetActionsSets = new List<StreetState> { new StreetState { Street = Street } } };

            // PotState is created only once, from the first frame that passes the readiness check.
            if (PotState == null)
                PotState = PotStateLive.FromHandFrame(handFrame); //Pot set to initial value

            while (true)
            {
                ExtractLiveActionResult extractLiveActionResult = ExtractLiveAction(handFrame);
                if (extractLiveActionResult == null)
                    break;

                if (++extractedActionsCount > extractedActionsLimit)
                    throw new InvalidHandLiveDataException("ExtractedActions between frames limit reached");

                // Every extracted live action is also kept in the frame it was extracted from.
                if (extractLiveActionResult.DealLive != null)
                {
                    HandleDeal(extractLiveActionResult.DealLive);
                    FramesSet.CurrentFrame.AddExtractedAction(extractLiveActionResult.DealLive);
                }
                if (extractLiveActionResult.ActionLive != null)
                {
                    HandleAction(extractLiveActionResult.ActionLive);
                    FramesSet.CurrentFrame.AddExtractedAction(extractLiveActionResult.ActionLive);
                }

                if (extractLiveActionResult.ShowedCardsLive?.Any() == true)
                {
                    extractLiveActionResult.ShowedCardsLive.ForEach(HandleShowedCards);
                    extractLiveActionResult.ShowedCardsLive.ForEach(FramesSet.CurrentFrame.AddExtractedAction);
                }
                if (extractLiveActionResult.SummaryLive != null)
                {
                    HandleSummary(extractLiveActionResult.SummaryLive);
                    FramesSet.CurrentFrame.AddExtractedAction(extractLiveActionResult.SummaryLive);
                }

                if (extractLiveActionResult.PossibleActionsSet != null)
                {
                    FramesSet.CurrentFrame.ExtractedPossibleActions = extractLiveActionResult.PossibleActionsSet;
                    break;
                }
                // Extraction stops after shown cards or a summary, so each frame handles the end
                // of the hand at most once.
                if (extractLiveActionResult.ShowedCardsLive?.Any() == true || extractLiveActionResult.SummaryLive != null)
                    break;
            }
            IsHandCompleted = IsHandCompleted || handFrame.IsCompleted;
        }

        /// <summary>
        /// True if any tracked player's nickname no longer appears in the frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PlayerRemoved(HandFrame handFrame)
        {
            return PlayersStatesSet.EnumeratePlayerStates.Any(x => handFrame.FindPlayerFrame(x.PlayerInfo.Nickname) == null);
        }

        /// <summary>
        /// With antes, every stack must have dropped by at least the ante. For example, with an
        /// initial stack of 100 and an ante of 1, every stack must be 99 or less; this shows the
        /// antes were taken before actions are read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRiverLiveState()
        {
            bool isStructureReady = PlayersStatesSet.IsBlindsAndPositionsFilled();
            return isStructureReady && (Info.HasAnte == false || PlayersStatesSet.EnumeratePlayerStates.All(x => x.Stacksize.IsLessOrEqual(x.PlayerInfo.InitialStacksize - Info.Ante)));
        }

        /// <summary>
        /// A deal is expected when the betting on a street before the river is finished and at
        /// least two players have not folded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsNextDealExpected()
        {
            return Street != Streets.River && PlayersStatesSet.IsActionCapped() && PlayersStatesSet.EnumeratePlayerStates.CountAtLeast(2, x => !x.IsFolded);
        }

        /// <summary>
        /// The hand is over after finished river betting, or once fewer than two players are left
        /// unfolded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsHandOver()
        {
            return (Street == Streets.River && PlayersStatesSet.IsActionCapped()) || !PlayersStatesSet.EnumeratePlayerStates.CountAtLeast(2, x => !x.IsFolded);
        }

        /// <summary>
        /// Holds what one extraction step produced. Any combination of the members may be set.
        /// </summary>
        public class ExtractLiveActionResult
        {
            public PossibleHandActionsSet PossibleActionsSet;
            public CalsaLiaLive.ActionLive ActionLive;
            public DealLive DealLive;
            public List<ShowedCardsLive> ShowedCardsLive;
            public SummaryLive SummaryLive;
        }

        /// <summary>
        /// Checks in a fixed order: first a pending deal, then the end of the hand, then the next
        /// player's action. A null result means the frame shows nothing more yet, and
        /// HandleHandFrame stops its loop on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExtractLiveActionResult ExtractLiveAction(HandFrame handFrame)
        {
            if (IsNextDealExpected())
            {
                DealLive dealLive = ExtractNextDeal(handFrame);
                if (dealLive != null)
                    return new ExtractLiveActionResult { DealLive = dealLive };

                // The frame has not reached the next street yet, so nothing is extracted until a
                // later frame.
                return null;
            }

            if (IsHandOver())
            {
                ExtractLiveActionResult result = null;

                var showedCards = ExtractShowedCards(handFrame).ToList();
                if (showedCards.Count > 0)
                    result = new ExtractLiveActionResult { ShowedCardsLive = showedCards };

                var summary = ExtractSummary(handFrame);
                if (summary != null && summary.SummaryPlayerInfos.Count != 0) //Sometimes last action is combined with summary info
                {
                    if (result == null)
                        result = new ExtractLiveActionResult();

                    result.SummaryLive = summary;
                }
                // Null when there are no new shown cards and no winners or returned bets in the
                // frame.
                return result;
            }


            PlayerStateLive nextPlayerState = PlayersStatesSet.FindNextPlayerStateToAct();
            if (nextPlayerState == null)
                return null;

            // If the next player's frame looks the same, that player is still taken to have acted
            // when every player after them has changed. A check, for example, leaves the stack as
            // it was.
            if (!IsPlayerFrameChanged(nextPlayerState.SeatNmb, handFrame))
            {
                if (!AreAllPlayersAfterChanged(nextPlayerState.PlayerInfo, handFrame))
                    return null;
            }

            PossibleHandActionsSet possibleHandActionsSet = GetPossibleActionsForPlayerState(nextPlayerState);
            // Shrink narrows the candidate actions using the frame. ShrinkStrict is a second pass,
            // tried only when exactly one action is not yet left, and if it still fails the frame
            // is rejected.
            possibleHandActionsSet.Shrink(nextPlayerState, handFrame, Street, this);

            if (!possibleHandActionsSet.IsDefined)
            {
                possibleHandActionsSet.ShrinkStrict(nextPlayerState, handFrame, Street, this);
                if (!possibleHandActionsSet.IsDefined)
                    throw new InvalidHandLiveDataException("Failed to shrink possible actions set");
            }

            PlayerFrame playerFrame = handFrame.GetPlayerFrame(nextPlayerState.PlayerInfo.Nickname);

            CalsaLiaLive.ActionLive actionLive = possibleHandActionsSet.GetDefinedAction();

            // ReSharper disable once PossibleInvalidOperationException
            if (playerFrame.LastAction.ActionType != actionLive.Type.Value.ToActionTypes() &&
                playerFrame.LastAction.IsGuessedFromPreviousKnownState)
            {
                playerFrame.LastAction = new LiveActionType(actionLive.Type.Value.ToActionTypes(), true);
            }

            return new ExtractLiveActionResult { ActionLive = actionLive };
        }

        /// <summary>
        /// Lists the actions open to the player. Fold is always there, check and bet depend on
        /// IsCheckPossible and IsBetPossible, and call and raise are built from the largest bet
        /// among the other players.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PossibleHandActionsSet GetPossibleActionsForPlayerState(PlayerStateLive playerState)
        {
            PossibleHandActionsSet result = new PossibleHandActionsSet();

            if (IsCheckPossible(playerState.PlayerInfo))
            {
                result.AddPossibleAction(new PossibleHandAction
                {
                    Type = ActionTypes.Check,
                    PlayerInfo = playerState.PlayerInfo
                });
            }

            result.AddPossibleAction(new PossibleHandAction
            {
                Type = ActionTypes.Fold,
                PlayerInfo = playerState.PlayerInfo
            });

            // With no bets yet after the flop, the range runs from the minimum bet, capped at the
            // stack, up to the stack. The method returns here, so there is no call or raise.
            if (IsBetPossible)
            {
                result.AddPossibleAction(new PossibleHandAction
                {
                    Type = ActionTypes.Bet,
                    AmountToRange = new Range(Math.Min(playerState.Stacksize, Info.MinBet), playerState.Stacksize),
                    AmountOnRange = new Range(Math.Min(playerState.Stacksize, Info.MinBet), playerState.Stacksize),
                    PlayerInfo = playerState.PlayerInfo
                });
                return result;
            }

            double maxBetAmount = PlayersStatesSet.PlayerStatesExcept(playerState).Max(x => x.BetAmount);
            // For example, with another bet of 6, an own bet of 2 and a stack of 10, the call is 4
            // more, for 6 in total. With a stack of only 3, the call is 3.
            double callAmount = Math.Min(playerState.Stacksize, maxBetAmount - playerState.BetAmount);
            if (callAmount.IsAlmostZero() == false)
            {
                result.AddPossibleAction(new PossibleHandAction
                {
                    Type = ActionTypes.Call,
                    AmountOnRange = Range.FromPoint(callAmount),
                    AmountToRange = Range.FromPoint(callAmount + playerState.BetAmount),
                    PlayerInfo = playerState.PlayerInfo
                });
            }

            // A raise is offered only when calling would not use the whole stack.
            if (callAmount < playerState.Stacksize)
            {
                // Continuing the example with a big blind of 2: the raise starts at 8. With no
                // limit it can go to 12, the whole stack plus the own bet. With pot limit the top
                // is the largest bet plus TotalPot, capped at 12. The amounts put in are those
                // values minus the own bet, here 6 to 10.
                double raiseFrom = Math.Min(playerState.Stacksize + playerState.BetAmount, maxBetAmount + Info.BBAmount);
                double raiseTo = Info.IsPotLimit ? Math.Min(playerState.Stacksize + playerState.BetAmount, maxBetAmount + PotState.TotalPot) : playerState.Stacksize + playerState.BetAmount;
                result.AddPossibleAction(new PossibleHandAction
                {
                    Type = ActionTypes.Raise,
                    AmountToRange = new Range(raiseFrom, raiseTo),
                    AmountOnRange = new Range(raiseFrom - playerState.BetAmount, raiseTo - playerState.BetAmount),
                    PlayerInfo = playerState.PlayerInfo
                });
            }

            return result;
        }

        /// <summary>
        /// A different street, a different stack, or a changed last action overall or on the street
        /// all count as changed. A last action that is unknown also counts as changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsPlayerFrameChanged(int seatNmb, HandFrame handFrame)
        {
            PlayerStateLive playerState = PlayersStatesSet.GetPlayerState(seatNmb);
            PlayerFrame playerFrame = handFrame.GetPlayerFrame(seatNmb);

            if (Street != handFrame.StreetFrame.Street)
                return true;
            if (!playerState.Stacksize.IsAlmostEqual(playerFrame.Stacksize))
                return true;
            if (!playerFrame.LastAction.IsKnown || playerState.LastAction != playerFrame.LastAction.ActionType)
                return true;
            if (!playerFrame.LastActionOnStreet.IsKnown)
                return true;

            return playerState.LastActionOnStreet != playerFrame.LastActionOnStreet.ActionType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AreAllPlayersAfterChanged(PlayerInfo player, HandFrame nextFrame)
        {
            return PlayersStatesSet.
                EnumeratePlayersToActAfter(player).
                All(x => IsPlayerFrameChanged(x.SeatNmb, nextFrame));
        }

        /// <summary>
        /// Streets are compared by their enum order, so the deal is reported only once the frame
        /// has reached the next street or a later one. The board is cut to twice the next street's
        /// numeric value in characters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DealLive ExtractNextDeal(HandFrame handFrame)
        {
            Streets? nextStreet = Street.NextStreet();
            if (nextStreet == null)
                throw new InvalidOperationException("Can't extract next deal when the current street is river");

            if (handFrame.StreetFrame.Street < nextStreet.Value)
                return null;

            return new DealLive() { Street = nextStreet.Value.ToStreet(), Board = handFrame.StreetFrame.Board?.Substring(0, (int)nextStreet.Value * 2) };
        }

        /// <summary>
        /// Only players whose pocket cards are still unknown are checked, so each player's shown
        /// cards are reported once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<ShowedCardsLive> ExtractShowedCards(HandFrame handFrame)
        {
            foreach (PlayerStateLive playerState in PlayersStatesSet.EnumeratePlayerStates.Where(x => x.PocketCards == null))
            {
                PlayerFrame playerFrame = handFrame.GetPlayerFrame(playerState.SeatNmb);
                if (playerFrame.PocketCards == null)
                    continue;

                yield return new ShowedCardsLive
                {
                    PoketCards = playerFrame.PocketCards.AbbreviationAhJs,
                    SeatNmb = playerFrame.Player.SeatNmb
                };
            }
        }

        /// <summary>
        /// Null when no player has won a pot or had a bet returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SummaryLive ExtractSummary(HandFrame handFrame)
        {
            List<SummaryPlayerInfoLive> summaryPlayerInfos = ExtractSummaryPlayerInfos(handFrame).ToList();
            if (summaryPlayerInfos.Count > 0)
                return new SummaryLive { SummaryPlayerInfos = summaryPlayerInfos };
            return null;
        }

        /// <summary>
        /// AmountWon is the frame's stack minus the initial stack. For example, a start of 100 and
        /// an end of 130 give 30.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<SummaryPlayerInfoLive> ExtractSummaryPlayerInfos(HandFrame handFrame)
        {
            foreach (PlayerFrame playerFrame in handFrame.PlayerFrames.Where(x => x.PotWon > 0 || x.ReturnedBet > 0))
            {
                PlayerStateLive playerState = PlayersStatesSet.GetPlayerState(playerFrame.Player.SeatNmb);
                yield return new SummaryPlayerInfoLive
                {
                    SeatNmb = playerState.SeatNmb,
                    PotWon = playerFrame.PotWon,
                    ReturnedBet = playerFrame.ReturnedBet,
                    AmountWon = playerFrame.Stacksize - playerState.PlayerInfo.InitialStacksize
                };
            }
        }

        /// <summary>
        /// Players are matched by nickname only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAnyPlayerJoined(HandFrame nextFrame)
        {
            return nextFrame.PlayerFrames.Any(IsNewPlayer);
        }

        /// <summary>
        /// Street is updated first, because PlayersStatesSet.HandleDeal is given the new street.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleDeal(DealLive deal)
        {
            Log?.LogMessage($"DEAL {deal.Street} [{deal.Board}] ({Info.GameNumber})");
            Street = deal.Street.ToStreets();
            BoardState.HandleDeal(deal);
            StreetStatesSet.HandleDeal(deal);
            PlayersStatesSet.HandleDeal(Street);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSummary(SummaryLive summary)
        {
            Log?.LogMessage($"SUMMARY {summary} ({Info.GameNumber})");

            foreach (SummaryPlayerInfoLive summaryPlayer in summary.SummaryPlayerInfos)
            {
                PlayerStateLive playerState = PlayersStatesSet.GetPlayerState(summaryPlayer.SeatNmb);

                playerState.PotWon = summaryPlayer.PotWon;
                playerState.ReturnedBet = summaryPlayer.ReturnedBet;
                playerState.AmountWon = summaryPlayer.AmountWon;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleShowedCards(ShowedCardsLive showedCards)
        {
            Log?.LogMessage($"SHOWEDCARDS {showedCards} ({Info.GameNumber})");
            PlayersStatesSet.GetPlayerState(showedCards.SeatNmb).PocketCards = showedCards.PoketCards.TryParsePocketCards();
        }

        /// <summary>
        /// The action gets its player info from the seat's state. It then goes to the street states
        /// and the player states, in that order, and only after that does the pot take the player
        /// set's updated PotInCenter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleAction(CalsaLiaLive.ActionLive action)
        {
            Log?.LogMessage($"ACTION {action} ({Info.GameNumber})");
            ActionLive filledActionLive = ActionLive.FromActionLive(action, PlayersStatesSet.GetPlayerState(action.SeatNmb).PlayerInfo);
            StreetStatesSet.HandleAction(filledActionLive);
            PlayersStatesSet.HandleAction(filledActionLive);
            PotState.HandlePotInCenterChanged(PlayersStatesSet.PotInCenter);
        }

        /// <summary>
        /// Rebuilds a state from a recorded hand. The last acted player on the street is set only
        /// when the last street has any actions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandStateLive FromHand(Hand hand)
        {
            HandStateLive result = new HandStateLive
            {
                Info = HandInfo.FromHand(hand),
                Street = hand.LastStreet,
                BoardState = new BoardStateLive { Board = hand.Board != null ? new Board(hand.Board) : null },
                IsHandCompleted = !hand.IsPartial
            };

            PlayerFramesSet playerFramesSet = PlayerFramesSet.FromHand(hand);
            result.PlayersStatesSet = new PlayersStatesSetLive { ActivePlayersCount = hand.ActivePlayersCount }.
                SetPlayerStates(playerFramesSet.PlayerFrames.ToList(PlayerStateLive.FromPlayerFrame), hand.LastStreet);

            result.PlayersStatesSet.LastActedPlayer = hand.LastAction != null ? result.PlayersStatesSet.GetPlayerState(hand.LastAction.Nickname).PlayerInfo : null;

            result.PlayersStatesSet.LastActedPlayerOnStreet = hand.StreetDatas.Last().Actions.Count > 0 ? result.PlayersStatesSet.LastActedPlayer : null;

            result.StreetStatesSet = StreetStatesSet.FromHand(hand, result);

            // The total pot is the pot before the last action plus what that action put in.
            // Without an action, hand.M is used.
            double totalPot = 0.0;
            if (hand.LastAction != null)
                totalPot = hand.LastAction.PotBeforeAction + hand.LastAction.AmountInvestedByAction;
            else
                totalPot = hand.M;

            // Bets still in front of players are taken out of the centre pot. For example, a total
            // of 30 with two bets of 4 gives 22 in the centre.
            result.PotState = new PotStateLive { TotalPot = totalPot, PotInCenter = totalPot - result.PlayersStatesSet.EnumeratePlayerStates.Sum(x => x.BetAmount) };

            return result;
        }

        /// <summary>
        /// Before the live state is ready, StreetStatesSet is null, and the hand gets an empty
        /// street list instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand ToHandUnprocessed()
        {
            Hand result = Info.ToHand();
            result.Players = PlayersStatesSet.EnumeratePlayerStates.ToList(x => x.ToPlayerInHand());

            result.IsPartial = !IsHandCompleted;
            result.IsLive = true;
            result.IsDynamic = true;

            result.StreetDatas = StreetStatesSet?.StreetActionsSets?.ToList(x => x.ToStreetData(BoardState)) ?? new List<StreetData>();
            result.GameTypeOption = GameTypeHelper.GetGameTypeOption(result) ?? GameTypeOption.Unrecognized;

            PlayerInfo hero = PlayersStatesSet.Hero;
            if (hero != null)
            {
                result.HasHero = true;
                result.Heroname = hero.Nickname;
                result.HeroPlayer = result.FindPlayer(hero.Nickname);
            }

            return result;
        }

        /// <summary>
        /// Stops at the first mismatch in this order: info, players, board, street states, street,
        /// completion. Players are compared only when the info matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CompareOrThrow(HandStateLive other)
        {
            if (Info.Equals(other.Info))
                PlayersStatesSet.CompareOrThrow(other.PlayersStatesSet);
            else
                throw new InvalidHandLiveDataException("Comparing two states has failed: HandInfo");

            BoardState.CompareOrThrow(other.BoardState);

            StreetStatesSet.CompareOrThrow(other.StreetStatesSet);

            if (Street != other.Street)
                throw new InvalidHandLiveDataException("Comparing two states had failed: Street");
            if (IsHandCompleted != other.IsHandCompleted)
                throw new InvalidHandLiveDataException($"Comparing two states had failed: {nameof(IsHandCompleted)}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsNewPlayer(PlayerFrame x)
        {
            return !PlayersStatesSet.EnumeratePlayerStates.Any(y => y.PlayerInfo.Nickname == x.Player.Nickname);
        }
    }
}
