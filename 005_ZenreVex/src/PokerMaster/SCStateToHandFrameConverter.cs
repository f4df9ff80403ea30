/*
 * Turns a series of game room state snapshots for one hand into a list of HandFrame records. The
 * constructor builds the initial preflop frame from the first snapshot. Each later snapshot passed
 * to HandleStateChange first refines that initial frame (straddle, dealer and blind marks, hero)
 * and is then appended to handledStates. Those refinements read handledStates and stop changing
 * the frame once a Betting or Preflop snapshot has been handled. Non-initial snapshots yield a new
 * frame cloned from the last one, updated with street, board, actions, stacks, pocket cards and,
 * when results are present, pot winnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;
using CalsaLiaLive;
using CalsaLia.PokerMasterCore.Packets;
using ZenreVex.Common;
using ZenreVex.Live;

namespace ZenreVex.PokerMaster
{
	public class SCStateToHandFrameConverter
	{
		/// <summary>
		/// Refined in place by UpdateInitialFrame and also the first entry of frames, so the first
		/// later frame is cloned from it.
		/// </summary>
		private readonly HandFrame initialFrame;
		/// <summary>
		/// Nicknames that IsAnyPayerJoined has decided not to report; once added, a nickname is
		/// skipped on every later call.
		/// </summary>
		private List<string> knownPlayers;
		private readonly List<HandFrame> frames;
		/// <summary>
		/// Every snapshot given to HandleStateChange, in arrival order; read by the straddle, hero
		/// and joined-player checks.
		/// </summary>
		private List<SCGameRoomStateChange> handledStates;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SCStateToHandFrameConverter(SCGameRoomStateChange scState)
		{
			// The initial frame holds every player taking part in the hand, numbered by seat in
			// the order the state lists the seats. It is also the first recorded frame, which the
			// following frames are copied from.
			this.initialFrame = new HandFrame
			{
				HandInfo = scState.ExtractHandInfo(),
				StreetFrame = new StreetFrame
				{
					Street = Streets.Preflop,
					PlayerFramesSet = new PlayerFramesSet
					{
						PlayerFrames = scState.HandStateInfo.PlayerHandStateInfos
							.Select((x, i) => new { State = x, SeatNmb = i + 1 })
							.Where(x => x.State != null && x.State.IsPlaying)
							.Select(x =>
							{
								// The seat number is the index in the full seat list plus one, so
								// skipped empty or non-playing seats still count: a player in the
								// third slot is seat 3 even if the first slot is empty.
								PlayerFrame playerFrame = x.State.ExtractInitialPlayerFrame(scState);
								playerFrame.Player.SeatNmb = x.SeatNmb;
								return playerFrame;
							})
							.ToList()
					}
				}
			};
			this.knownPlayers = new List<string>();
			this.frames = new List<HandFrame> { this.initialFrame };
			this.handledStates = new List<SCGameRoomStateChange>();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsSameHand(SCGameRoomStateChange scState)
		{
			return scState.GameNumber == this.initialFrame.HandInfo.GameNumber;
		}
		public HandFrame LastFrame
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (this.frames.Count <= 0)
				{
					return null;
				}
				return this.frames.Last<HandFrame>();
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateInitialFrame(SCGameRoomStateChange scState)
		{
			// Called from HandleStateChange before the snapshot is added to handledStates, so the
			// Betting and Preflop checks below see only earlier snapshots; the result of
			// UpdatePositions is ignored here and completeness is judged by
			// IsInitialFrameComplete.
			this.UpdateStraddle(scState);
			this.UpdatePositions(scState);
			this.UpdateHero(scState);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandFrame HandleStateChange(SCGameRoomStateChange scState)
		{
			HandStateInfo handStateInfo = scState.HandStateInfo;
			this.UpdateInitialFrame(scState);
			this.handledStates.Add(scState);
			// An initial state returns the initial frame, again on every such snapshot, once
			// dealer, blinds and antes are complete, and null until then.
			if (scState.HandStateInfo.HandState.IsInitialState())
			{
				if (this.IsInitialFrameComplete())
				{
					return this.initialFrame;
				}
				return null;
			}
			else
			{
				HandFrame handFrame = new HandFrame();
				// HandInfo is shared by reference with the initial frame, while the street frame
				// is cloned so that frames already stored are not changed.
				handFrame.HandInfo = this.initialFrame.HandInfo;
				handFrame.StreetFrame = this.LastFrame.StreetFrame.Clone();
				handFrame.IsCompleted = (scState.HandStateInfo.HandState == HandStates.Showdown || scState.HandStateInfo.HandState == HandStates.GameOver);
				Street? street = handStateInfo.Street;
				// With no street in the snapshot, the previous frame's street is kept through a
				// round-trip conversion.
				if (!street.HasValue)
				{
					street = new Street?(handFrame.StreetFrame.Street.ToStreet());
				}
				if (street.HasValue)
				{
					// On a street change, each player's street action and bet amount are cleared
					// so values from the earlier street do not carry over.
					if (handFrame.StreetFrame.Street != street.Value.ToStreets())
					{
						handFrame.PlayerFrames.ForEach((PlayerFrame x) =>
						{
							x.LastActionOnStreet = new LiveActionType(default(ActionTypes?), false);
							x.BetAmount = 0.0;
						});
					}
					handFrame.StreetFrame.Street = street.Value.ToStreets();
					handFrame.StreetFrame.Board = handStateInfo.Board;
					// Players are visited in order after the dealer; the list is copied because
					// RemovePlayer may change the frame during the loop.
					foreach (PlayerFrame current in handFrame.EnumeratePlayersAfterDealer.ToList<PlayerFrame>())
					{
						PMPlayerHandStateInfo pMPlayerHandStateInfo = handStateInfo.FindPlayer(current.Player.Nickname);
						if (pMPlayerHandStateInfo != null)
						{
							LiveActionType liveActionType = pMPlayerHandStateInfo.ExtractLiveActionType();
							// After preflop, a reported raise is stored as an action marked
							// undefined between bet and raise.
							if (handFrame.StreetFrame.Street != Streets.Preflop)
							{
								ActionTypes? actionType = liveActionType.ActionType;
								ActionTypes actionTypes = ActionTypes.Raise;
								if (actionType.GetValueOrDefault() == actionTypes && actionType.HasValue)
								{
									liveActionType = new LiveActionType{ IsUndefinedAmongBetRaise = true};
								}
							}
							// A player who already folded keeps their earlier action, stack and
							// bet.
							if (current.LastAction.IsFold)
							{
								continue;
							}
							current.LastActionOnStreet = liveActionType;
							current.Stacksize = pMPlayerHandStateInfo.LRemainStacks;
							current.BetAmount = pMPlayerHandStateInfo.BetAmount;
							// LastAction takes the street action except when that action is known
							// and null.
							if (!current.LastActionOnStreet.IsKnown || !current.LastActionOnStreet.IsNull)
							{
								current.LastAction = current.LastActionOnStreet;
							}
							continue;
						}
						// A player absent from the snapshot is removed when the initial stack
						// minus the ante is less than the current stack under IsLess with
						// tolerance 1e-5: initial 100, ante 1, stack 100 gives 99 < 100, so
						// removed; stack 99 instead leads to a fold.
						if ((current.Player.InitialStacksize - handFrame.HandInfo.Ante).IsLess(current.Stacksize, 1E-05))
						{
							handFrame.RemovePlayer(current.Player);
							continue;
						}
						ActionTypes? lastActionType = current.LastAction.ActionType;
						ActionTypes fold = ActionTypes.Fold;
						// The street action becomes a fold unless the last action was already a
						// known fold, so an earlier fold is not repeated as this street's action.
						if (!current.LastAction.IsKnown || !(lastActionType.GetValueOrDefault() == fold & lastActionType.HasValue))
						{
							current.LastActionOnStreet = new LiveActionType(new ActionTypes?(ActionTypes.Fold), false);
						}
						current.LastAction = new LiveActionType(new ActionTypes?(ActionTypes.Fold), false);
					}
				}
				// Without result info, only pocket cards are filled in before the frame is stored.
				if (handStateInfo.StGameResultInfo == null)
				{
					foreach (PlayerFrame current2 in handFrame.PlayerFrames)
					{
						PMPlayerHandStateInfo pMPlayerHandStateInfo2 = handStateInfo.FindPlayer(current2.Player.Nickname);
						if (pMPlayerHandStateInfo2 != null && !string.IsNullOrWhiteSpace(pMPlayerHandStateInfo2.PoketCards))
						{
							current2.PocketCards = pMPlayerHandStateInfo2.PoketCards.TryParsePocketCards();
						}
					}
					this.frames.Add(handFrame);
					return handFrame;
				}
				// Winnings are summed per nickname across pots, skipping pots that IsDuplicate
				// matches to one already counted; winner j pairs with amount j, and only positive
				// amounts count, so pots of 30 and 10 to one player give PotWon 40.
				Dictionary<string, double> dictionary = new Dictionary<string, double>();
				List<GamePotResultInfo> list = new List<GamePotResultInfo>();
				GamePotResultInfo[] stGamePotResultInfo = handStateInfo.StGameResultInfo.StGamePotResultInfo;
				for (int i = 0; i < stGamePotResultInfo.Length; i++)
				{
					GamePotResultInfo potResultInfo = stGamePotResultInfo[i];
					if (!list.Any((GamePotResultInfo x) => x.IsDuplicate(potResultInfo)))
					{
						list.Add(potResultInfo);
						for (int j = 0; j < potResultInfo.StUserWiner.Length; j++)
						{
							UserInfo userInfo = potResultInfo.StUserWiner[j];
							long num = potResultInfo.LUserPots[j];
							if (num > 0L)
							{
								// The nickname is taken from the player frame found for the
								// winner, not from the packet.
								PlayerFrame playerFrame = handFrame.GetPlayerFrame(userInfo.Nickname);
								dictionary.AddOrIncrement(playerFrame.Player.Nickname, (double)num);
							}
						}
					}
				}
				// Only positive totals are written; other players keep the PotWon cloned from the
				// last frame.
				foreach (KeyValuePair<string, double> current3 in dictionary.Where(x => x.Value > 0.0))
				{
					handFrame.GetPlayerFrame(current3.Key).PotWon = new double?(current3.Value);
				}
				foreach (PlayerFrame current4 in handFrame.PlayerFrames)
				{
					PMPlayerHandStateInfo pMPlayerHandStateInfo3 = handStateInfo.FindPlayer(current4.Player.Nickname);
					if (pMPlayerHandStateInfo3 != null && !string.IsNullOrWhiteSpace(pMPlayerHandStateInfo3.PoketCards))
					{
						current4.PocketCards = pMPlayerHandStateInfo3.PoketCards.TryParsePocketCards();
					}
				}
				this.frames.Add(handFrame);
				return handFrame;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateHero(SCGameRoomStateChange scState)
		{
			// The hero flag is cleared only when the snapshot has no hero, the hand had one, and
			// no earlier handled snapshot was in Betting or Preflop.
			if (scState.HandStateInfo.FindHero(scState.Uuid) != null)
			{
				return;
			}
			if (!this.initialFrame.HandInfo.HasHero || this.handledStates.Any((SCGameRoomStateChange x) => x.HandStateInfo.HandState == HandStates.Betting || x.HandStateInfo.HandState == HandStates.Preflop))
			{
				return;
			}
			this.initialFrame.HandInfo.HasHero = false;
			this.initialFrame.HandInfo.Heroname = null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateStraddle(SCGameRoomStateChange scState)
		{
			bool hasStraddle = scState.HandStateInfo.HasStraddle;
			// The straddle amount follows the snapshot until a Betting or Preflop snapshot has
			// been handled, after which it is frozen.
			if (hasStraddle == this.initialFrame.HandInfo.HasStraddle || this.handledStates.Any((SCGameRoomStateChange x) => x.HandStateInfo.HandState == HandStates.Betting || x.HandStateInfo.HandState == HandStates.Preflop))
			{
				return;
			}
			if (!hasStraddle)
			{
				this.initialFrame.HandInfo.Straddle = 0.0;
				return;
			}
			this.initialFrame.HandInfo.Straddle = scState.HandStateInfo.TableInfo.Straddle;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool UpdatePositions(SCGameRoomStateChange scState)
		{
			// Marks dealer, blinds and straddle poster on the initial frame and returns false if
			// any expected one is missing; marks are only set, never cleared, so a later snapshot
			// naming another dealer leaves both players marked.
			bool result = true;
			PMPlayerHandStateInfo dealer = scState.HandStateInfo.PlayerHandStateInfos.FirstOrDefault((PMPlayerHandStateInfo x) => x.IsDealer);
			if (dealer != null)
			{
				this.initialFrame.GetPlayerFrame(dealer.Nickname).Player.IsDealer = true;
			}
			else
			{
				result = false;
			}
			PMPlayerHandStateInfo pMPlayerHandStateInfo = scState.FindBigBlindPlayer();
			if (pMPlayerHandStateInfo != null)
			{
				this.initialFrame.GetPlayerFrame(pMPlayerHandStateInfo.Nickname).Player.PostedBigBlind = true;
			}
			else
			{
				result = false;
			}
			PMPlayerHandStateInfo pMPlayerHandStateInfo2 = scState.FindSmallBlindPlayer();
			if (pMPlayerHandStateInfo2 != null)
			{
				this.initialFrame.GetPlayerFrame(pMPlayerHandStateInfo2.Nickname).Player.PostedSmallBlind = true;
			}
			else
			{
				result = false;
			}
			if (scState.HandStateInfo.HasStraddle)
			{
				PMPlayerHandStateInfo pMPlayerHandStateInfo3 = scState.FindStraddlePlayer();
				if (pMPlayerHandStateInfo3 != null)
				{
					this.initialFrame.GetPlayerFrame(pMPlayerHandStateInfo3.Nickname).Player.PostedStraddle = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsInitialFrameComplete()
		{
			// Complete means a dealer, a big and small blind poster, a straddle poster when the
			// hand has a straddle, a player set, and, when there is an ante, every player having
			// paid it.
			if (this.initialFrame.Dealer == null || !this.initialFrame.PlayerFrames.Any((PlayerFrame x) => x.Player.PostedBigBlind) || !this.initialFrame.PlayerFrames.Any((PlayerFrame x) => x.Player.PostedSmallBlind))
			{
				return false;
			}
			if (this.initialFrame.HandInfo.HasStraddle && !this.initialFrame.PlayerFrames.Any((PlayerFrame x) => x.Player.PostedStraddle))
			{
				return false;
			}
			if (this.initialFrame.StreetFrame?.PlayerFramesSet == null)
			{
				return false;
			}
			if (!this.initialFrame.HandInfo.HasAnte)
			{
				return true;
			}
			return this.initialFrame.PlayerFrames.All(new Func<PlayerFrame, bool>(HasPaidAnte));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsAnyPayerJoined(SCGameRoomStateChange scState)
		{
			// Occupied seats whose nickname is not in the initial frame are the candidates for a
			// newly joined player.
			bool result = false;
			var nonEmptyPlayerInfo = scState.HandStateInfo.PlayerHandStateInfosNotEmpty
				.Where(x => !(initialFrame.PlayerFrames.Any(y => y.Player.Nickname == x.Nickname)))
				.ToList();

			if (nonEmptyPlayerInfo.Count == 0)
				return result;

			// Iterates over a copy because matched candidates are removed from the list inside the
			// loop.
			foreach (var info in nonEmptyPlayerInfo.ToList())
			{
				if (knownPlayers.Contains(info.Nickname))
				{
					nonEmptyPlayerInfo.Remove(info);
					continue;
				}

				var lastState = handledStates.LastOrDefault();
				// With no earlier snapshot, or an empty seat at the same index in the last one,
				// the candidate counts as joined at once.
				if (lastState is null)
					return true;

				// The seat is matched by its index in the full seat list of both snapshots.
				var stateIndex = scState.HandStateInfo.PlayerHandStateInfos.IndexOf(info);
				var lastStatePlayerInfo = lastState.HandStateInfo.PlayerHandStateInfos.ElementAt(stateIndex);

				if (lastStatePlayerInfo is null)
					return true;

				ActionType? lastAction = lastStatePlayerInfo.LastAction;

				// A candidate is dropped and remembered when the seat had acted in the last
				// snapshot, anyone had acted there, or any handled snapshot is in a state that
				// does not precede investments.
				if (lastAction.HasValue
					|| lastState.HandStateInfo.PlayerHandStateInfosNotEmpty.Any(x => x.LastAction.HasValue)
					|| handledStates.Any(x => !x.HandStateInfo.HandState.PreceedsAnyInvestments()))
				{
					nonEmptyPlayerInfo.Remove(info);
					knownPlayers.Add(info.Nickname);
				}
			}

			return nonEmptyPlayerInfo.Count > 0;

		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasPaidAnte(PlayerFrame playerFrame)
        {
            // True when the stack is at most initial stack minus ante within 1e-5: initial 200 and
            // ante 2 require a stack of 198 or less.
            return playerFrame.Stacksize.IsLessOrEqual(playerFrame.Player.InitialStacksize - this.initialFrame.HandInfo.Ante, 1E-05);
        }
	}
}
