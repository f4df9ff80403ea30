/*
 * Builds per-seat frames by replaying a parsed hand. Each seated player starts from the initial
 * stack, antes and forced bets are taken out, and then each street's actions move chips from stack
 * to bet. Lookups by seat or by nickname return the first match or null. The set can be
 * deep-cloned or have a player removed.
 */
using CalsaLiaLive;
using PacketDotNet;


using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Live
{
	public class PlayerFramesSet
	{
		public List<PlayerFrame> PlayerFrames = new List<PlayerFrame>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerFrame FindPlayerFrame(int seatNmb)
		{
			return PlayerFrames.FirstOrDefault(x => x.Player.SeatNmb == seatNmb);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerFrame FindPlayerFrame(string nickname)
		{
			return PlayerFrames.FirstOrDefault(x => x.Player.Nickname == nickname);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PlayerFramesSet FromHand(ParseAndProcess.Hand hand)
		{
			PlayerFramesSet playerFramesSet = new PlayerFramesSet();
			// Sitting-out players get no frame.
			foreach (ParseAndProcess.PlayerInHand playerInHand in hand.Players.Where(x => !x.IsSittingOut))
			{
				// While the hand is running, only the hero's cards are known. Other players' cards
				// are filled in below for a finished hand.
				PlayerFrame playerFrame = new PlayerFrame
				{
					Player = PlayerInfo.FromPlayerInHand(playerInHand),
					PocketCards = playerInHand.IsHero ? playerInHand.PocketCards : null,
					Stacksize = playerInHand.InitialStacksize
				};

				playerFramesSet.PlayerFrames.Add(playerFrame);
				

				if (hand.HasAnte)
				{
                    // The ante leaves the stack but is not added to the bet, and a short stack
                    // stops at 0.
                    playerFrame.Stacksize = Math.Max(0, playerFrame.Stacksize - hand.Ante);
				}

				if (playerInHand.PostedBigBlindFirst || playerInHand.PostedBigBlindOutOfQueue)
				{
					// Each forced bet is capped at what is left. For example, a stack of 1.5 with
					// a BB of 2 posts 1.5 and leaves 0.
					double bb = Math.Min(hand.BBAmount, playerFrame.Stacksize);
					playerFrame.BetAmount = bb;
					playerFrame.Stacksize -= bb;
				}

				if (playerInHand.PostedSmallBlindFirst)
				{
					double sb = Math.Min(hand.SBAmount, playerFrame.Stacksize);
					// BetAmount is set rather than added to, so a later post replaces an earlier
					// one.
					playerFrame.BetAmount = sb;
					playerFrame.Stacksize -= sb;
				}
				if (playerInHand.PostedSmallBlindOutOfQueue)
				{
					// This blind comes off the stack but is not counted in BetAmount.
					playerFrame.Stacksize -= Math.Min(hand.SBAmount, playerFrame.Stacksize);
				}

				if (playerInHand.PostedStraddle)
				{
					double straddle = Math.Min(hand.Straddle, playerFrame.Stacksize);
					playerFrame.BetAmount = straddle;
					playerFrame.Stacksize -= straddle;
				}

				if (!hand.IsPartial)
				{
					playerFrame.ReturnedBet = playerInHand.ReturnedBet;
					playerFrame.PotWon = playerInHand.PotWonAtSd;
					playerFrame.PocketCards = playerInHand.PocketCards;
				}
			}
			foreach (ParseAndProcess.StreetData streetData in hand.StreetDatas)
			{
				// Street 0 keeps the posted blinds. Each later street starts every frame with a
				// zero bet and an unknown street action.
				if (streetData.Street != 0)
				{
					playerFramesSet.PlayerFrames.ForEach(delegate (PlayerFrame x)
					{
						x.BetAmount = 0.0;
						x.LastActionOnStreet = new LiveActionType(default(ZenreVex.Poker.ActionTypes?), false);
					});
				}

				foreach (ParseAndProcess.ActionInHand actionInHand in streetData.Actions)
				{
					// Each action's nickname must match a frame, because the result is used
					// without a null check.
					PlayerFrame playerFrame = playerFramesSet.FindPlayerFrame(actionInHand.Nickname);

					switch (actionInHand.Type)
					{
						default:
							// Every action type goes through this one path.
							playerFrame.LastAction = new LiveActionType(actionInHand.Type, false);
							playerFrame.LastActionOnStreet = new LiveActionType(actionInHand.Type, false);

							playerFrame.Stacksize -= actionInHand.AmountInvestedByAction;
							playerFrame.BetAmount += actionInHand.AmountInvestedByAction;
							break;
					}
				}
			}
			return playerFramesSet;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerFramesSet Clone()
		{
			// Each frame is copied through its own Clone.
			return new PlayerFramesSet()
			{
				PlayerFrames = PlayerFrames.ToList(x => x.Clone())
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemovePlayer(PlayerInfo player)
		{
			// Removes every frame whose player matches, not only the first.
			PlayerFrames.RemoveAll(x => x.Player.IsSame(player));
		}
	}
}
