/*
 * Checks that the recorded actions fit who is still in the hand, and throws
 * InvalidHandDataException at the first mismatch. One pass over the preflop actions finds who
 * acted, who dropped out by folding or going all-in, and the last non-fold action. Later streets
 * are checked against the remaining players only when SomebodyDidVip and allinCalled both hold.
 * The closing checks need every eligible player to have acted preflop, or else exactly one player
 * left without acting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
	public class VerifyHandActionOnStreet : IVerifyHand
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Verify(Hand hand)
		{
			// Players whose blind posting would use their whole initial stack are left out, since
			// they cannot act: with a stack of 2 and blinds of 2, the test 2 < 2 fails.
			List<string> playersInHandLeft = hand.Players.Where(x => !x.IsSittingOut && x.AmountToInvestIntoBlinds(hand) < x.InitialStacksize).Select(x => x.Nickname).ToList();

			StreetData street = hand.StreetDatas.First(x => x.Street == Streets.Preflop);
			List<String> nicknamesInHand = playersInHandLeft.ToList();
			ActionInHand lastActionInHand = null;
			bool allinCalled = false;
			foreach (ActionInHand actionInHand in street.Actions)
			{
				// This list shrinks to the eligible players who have not yet acted preflop.
				playersInHandLeft.Remove(actionInHand.Nickname);
				// nicknamesInHand holds only players who have not folded or gone all-in, so an
				// action from anyone else is rejected.
				if (!nicknamesInHand.Contains(actionInHand.Nickname))
				{
					throw new InvalidHandDataException($"Action {actionInHand} was out of order", hand);
				}

				if (actionInHand.IsAllin || actionInHand.Type == ActionTypes.Fold)
				{
					nicknamesInHand.Remove(actionInHand.Nickname);
				}

				if (actionInHand.Type != ActionTypes.Fold)
				{
					lastActionInHand = actionInHand;

					if (!actionInHand.IsAllin)
					{
						allinCalled = true;
					}
				}
			}

			if (hand.SomebodyDidVip && allinCalled)
			{
				foreach (StreetData streetData in hand.StreetDatas.Where(x => x.Street != Streets.Preflop))
				{
			        if (nicknamesInHand.Count > 1)
			        {
			            // Every remaining player must act on each later street unless the street
			            // opens with a fold, and an empty street with two or more players left
			            // throws.
			            if (nicknamesInHand.Count != streetData.Actions.Select(x => x.Nickname).Distinct().Count())
			            {
			                ActionInHand first = streetData.Actions.FirstOrDefault();
			                if (first == null || first.Type != ActionTypes.Fold)
			                {
			                    throw new InvalidHandDataException($"Wrong count of player involved in the actions on {streetData.Street}", hand);
			                }
			            }
			        }

				    foreach (ActionInHand actionInHand in streetData.Actions)
					{
				        if (!nicknamesInHand.Contains(actionInHand.Nickname))
				        {
				            throw new InvalidHandDataException($"Action {actionInHand} was out of order", hand);
				        }

                        if (actionInHand.IsAllin || actionInHand.Type == ActionTypes.Fold)
                        {
                            nicknamesInHand.Remove(actionInHand.Nickname);
	                    }
						if (actionInHand.Type != ActionTypes.Fold)
						{
							lastActionInHand = actionInHand;
						}
					}
				}

		        if (!hand.HasShowDown)
		        {
		            if (nicknamesInHand.Count != 1)
		            {
		                // Several players may reach the end without a showdown only when the last
		                // non-fold action was all-in.
		                if (lastActionInHand == null || !lastActionInHand.IsAllin)
		                {
		                    throw new InvalidHandDataException($"Invalid players count = {nicknamesInHand.Count} left at the end of the hand without a showdown", hand);
		                }
		            }
		        }
			}

			if (playersInHandLeft.Count > 0 && hand.SomebodyDidVip && allinCalled)
			{
				throw new InvalidHandDataException($"Player \"{playersInHandLeft.AggregateToStr(",")}\" have not made any action preflop but should", hand);
			}

			// Example: everyone folds to one player who never acts, so one name is left and the
			// check passes.
			if (hand.SomebodyDidVip || allinCalled || playersInHandLeft.Count == 1)
			{
				return;
			}

			throw new InvalidHandDataException($"Everyone folded but players count without action should be 1 but {playersInHandLeft.Count}", hand);
		}
	}
}
