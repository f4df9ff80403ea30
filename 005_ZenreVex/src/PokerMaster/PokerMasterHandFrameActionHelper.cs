/*
 * Works out missing or ambiguous action types on a hand frame's player frames from the live hand
 * state. FillActionTypes first walks the players due to act next, including into the next street,
 * and sets each frame's street action type and overall action type by comparing frame bet amounts
 * with live bet amounts and live last actions. A second pass then copies live actions into any
 * frame action that is still unknown or ambiguous between bet and raise.
 * OtherActivePlayersAreRaisedOnStreet backs the bet-versus-raise choice.
 */
namespace ZenreVex.PokerMaster
{

	using global::Common;
	using ZenreVex.Live;
	using ZenreVex.ParseAndProcess.Helpers;
	using ZenreVex.Poker;
	using System;
	using System.Linq;
	using System.Runtime.CompilerServices;

	public class PokerMasterHandFrameActionHelper
	{
		public PokerMasterHandFrameActionHelper()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void FillActionTypes(HandFrame handFrame, HandStateLive handState)
		{
			if (handFrame == null)
			{
				throw new ArgumentNullException("handFrame");
			}
			if (handState == null)
			{
				throw new ArgumentNullException("handState");
			}
			// True when the frame is on another street than the live state, so live bet amounts
			// and street actions cannot be compared one to one with the frame.
			bool flag = handFrame.StreetFrame.Street != handState.Street;
			using (var ienumerator = handState.PlayersStatesSet.EnumerateNextPlayersToActIncludingNextStreet().GetEnumerator())
			{
				while (ienumerator.MoveNext())
				{
					PlayerStateLive current = ienumerator.Current;
					PlayerFrame playerFrame = handFrame.GetPlayerFrame(current.PlayerInfo.Nickname);
					if (playerFrame.LastActionOnStreet.IsUndefinedAmongBetRaise)
					{
						if (handFrame.StreetFrame.Street == Streets.Preflop)
						{
							throw new InvalidHandLiveDataException("Uncertain action between bet or raise is not possible on preflop");
						}
						if (!flag && current.LastActionOnStreet.HasValue)
						{
							// Same street with a known live action: equal amounts keep the live
							// action, any other amount counts as a raise. For example, live 20 and
							// frame 60 gives Raise.
							playerFrame.LastActionOnStreetType = DoubleExtensions.IsAlmostEqual(current.BetAmount, playerFrame.BetAmount, 1E-06) ? current.LastActionOnStreet : new ActionTypes?(ActionTypes.Raise);
						}
						else
						{
							// Raise if, on the same street, any live player has a positive bet, or
							// if an earlier active player has a positive frame bet with no live
							// street action; otherwise Bet.
							playerFrame.LastActionOnStreetType = new ActionTypes?((handState.Street == handFrame.StreetFrame.Street && handState.PlayersStatesSet.EnumeratePlayerStates.Any<PlayerStateLive>(new Func<PlayerStateLive, bool>(x => x.BetAmount.IsGreaterZero(1E-06)))) || OtherActivePlayersAreRaisedOnStreet(handState, handFrame, current, playerFrame) ? ActionTypes.Raise : ActionTypes.Bet);
						}
					}
					else if (!playerFrame.LastActionOnStreet.IsKnown)
					{
						if (flag)
						{
							// After a street change a zero frame bet leaves the action undefined;
							// this check uses a tolerance of 1E-05, not 1E-06.
							if (DoubleExtensions.IsAlmostZero(playerFrame.BetAmount, 1E-05))
							{
								playerFrame.LastActionOnStreetType = null;
							}
							else
							{
								playerFrame.LastActionOnStreetType = new ActionTypes?(OtherActivePlayersAreRaisedOnStreet(handState, handFrame, current, playerFrame) ? ActionTypes.Raise : ActionTypes.Bet);
							}
						}
						else if (DoubleExtensions.IsAlmostEqual(playerFrame.BetAmount, current.BetAmount, 1E-06))
						{
							// On preflop the live action is copied even when it is null.
							if (current.LastActionOnStreet.HasValue || handFrame.StreetFrame.Street == Streets.Preflop)
							{
								playerFrame.LastActionOnStreetType = current.LastActionOnStreet;
							}
							else
							{
								// No live action and no new amount gives Check only if a player
								// acting later in the round already shows a positive frame bet;
								// otherwise it stays null. The frame is looked up by seat number
								// here.
								playerFrame.LastActionOnStreetType = (from x in handState.PlayersStatesSet.EnumeratePlayersToActAfterInRound(current.PlayerInfo)
																	  select handFrame.GetPlayerFrame(x.PlayerInfo.SeatNmb)).Any<PlayerFrame>(new Func<PlayerFrame, bool>((PlayerFrame x) => DoubleExtensions.IsGreaterZero(x.BetAmount, 1E-06))) ? new ActionTypes?(ActionTypes.Check) : null;
							}
						}
						else if (handState.Street == Streets.Preflop)
						{
							// Example: with a max blind of 2, a player who did not post that blind
							// and shows 2 gets Call, and one who shows 6 gets Raise.
							if (DoubleExtensions.IsAlmostEqual(playerFrame.BetAmount, handFrame.HandInfo.MaxBlindAmount, 1E-06) && !playerFrame.Player.IsPostedBiggestBlind(handFrame.HandInfo))
							{
								playerFrame.LastActionOnStreetType = new ActionTypes?(ActionTypes.Call);
							}
							else
							{
								playerFrame.LastActionOnStreetType = new ActionTypes?(ActionTypes.Raise);
							}
						}
						else
						{
							// Postflop, a changed amount is a Raise if any active player acting
							// before has a positive live bet, else a Bet.
							playerFrame.LastActionOnStreetType = Enumerable.Any<PlayerStateLive>(handState.PlayersStatesSet.EnumerateActivePlayersToActBefore(current.PlayerInfo), (PlayerStateLive x) => DoubleExtensions.IsGreaterZero(x.BetAmount, 1E-06)) ? new ActionTypes?(ActionTypes.Raise) : new ActionTypes?(ActionTypes.Bet);
						}
					}
					// The overall action follows the street result; if that is still null, the
					// live last action is used.
					if (playerFrame.LastAction.IsUndefinedAmongBetRaise)
					{
						playerFrame.LastActionType = playerFrame.LastActionOnStreetType;
					}
					else if (!playerFrame.LastAction.IsKnown)
					{
						ActionTypes? lastActionOnStreetType = playerFrame.LastActionOnStreetType;
						if (lastActionOnStreetType != null)
						{
							playerFrame.LastActionType = playerFrame.LastActionOnStreetType;
						}
						else
						{
							playerFrame.LastAction = new LiveActionType(current.LastAction, true);
						}
					}

				}
			}
			// Players with no frame are skipped, and every frame action left unknown or ambiguous
			// takes the live value.
			using (var ienumerator2 = handState.PlayersStatesSet.EnumeratePlayerStates.GetEnumerator())
			{
				while (ienumerator2.MoveNext())
				{
					PlayerStateLive current3 = ienumerator2.Current;
					PlayerFrame playerFrame2 = handFrame.FindPlayerFrame(current3.PlayerInfo.Nickname);
					if (playerFrame2 == null)
					{
						continue;
					}
					if (playerFrame2.LastAction.IsUndefinedAmongBetRaise || !playerFrame2.LastAction.IsKnown)
					{
						playerFrame2.LastAction = new LiveActionType(current3.LastAction, true);
					}
					if (playerFrame2.LastActionOnStreet.IsUndefinedAmongBetRaise || !playerFrame2.LastActionOnStreet.IsKnown)
					{
						playerFrame2.LastActionOnStreet = new LiveActionType(current3.LastActionOnStreet, true);
					}
				}
			}
		}

		/// <summary>
		/// True when an active player acting before this one, other than the skipped frame, shows a
		/// positive frame bet while the live state holds no street action for them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool OtherActivePlayersAreRaisedOnStreet(HandStateLive handState, HandFrame handFrame, PlayerStateLive playerState, PlayerFrame playerFrameToSkip)
		{
			foreach (PlayerStateLive current in handState.PlayersStatesSet.EnumerateActivePlayersToActBefore(playerState.PlayerInfo))
			{
				PlayerFrame playerFrame = handFrame.GetPlayerFrame(current.PlayerInfo.Nickname);
				if (playerFrame != playerFrameToSkip && DoubleExtensions.IsGreaterZero(playerFrame.BetAmount, 1E-06))
				{
					if (!current.LastActionOnStreet.HasValue)
					{
						return true;
					}
				}
			}
			return false;
		}

	}
}
