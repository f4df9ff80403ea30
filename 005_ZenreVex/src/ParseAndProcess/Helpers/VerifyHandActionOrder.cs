/*
 * Checks that actions follow seating order, and throws InvalidHandDataException when one does not.
 * The eligible positions are sorted once by PositionsPreflopComparer for preflop and once by
 * PositionsPostflopComparer for later streets. Each action must come right after the previous one
 * in that circular list. Positions that fold or go all-in leave the list for the rest of that
 * street and for every later street.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
	public class VerifyHandActionOrder : IVerifyHand
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Verify(Hand hand)
		{
			List<Positions> positions = hand.Players.Where(x => !x.IsSittingOut && x.AmountToInvestIntoBlinds(hand) < x.InitialStacksize).Select(x => x.Position).ToList();
			List<Positions> positionsLeftPostflop = positions.ToList();

			positions.SortBy(x => x, new PositionsPreflopComparer());
			List<Positions> positionsLeftPreflop = positions.ToList();
			positionsLeftPostflop.SortBy(x => x, new PositionsPostflopComparer(hand.ActivePlayersCount));

			ActionInHand prevAction = null;
			foreach (ActionInHand action in hand.GetStreetData(Streets.Preflop).Actions)
			{
				// The check runs before the previous actor is removed, so a player who just folded
				// can still be found as the predecessor.
				if (!VerifyWithEnumerator(action.Position, prevAction?.Position, positionsLeftPreflop, hand))
				{
					throw new InvalidHandDataException($"Action {action} is out of order", hand);
				}

				if (prevAction != null)
				{
					if (prevAction.IsAllin || prevAction.Type == ActionTypes.Fold)
					{
						positionsLeftPreflop.Remove(prevAction.Position);
					}
				}

				prevAction = action;

				if (action.IsAllin || action.Type == ActionTypes.Fold)
				{
					positions.Remove(action.Position);
					positionsLeftPostflop.Remove(action.Position);
				}
			}

			foreach (StreetData street in hand.StreetDatas.Where(x => x.Street != Streets.Preflop))
			{
				// Each street starts from a fresh copy, so removals made within the street do not
				// change the set carried to the next street.
				List<Positions> positionsLeft = positionsLeftPostflop.ToList();

				prevAction = null;
				foreach (ActionInHand action in street.Actions)
				{
					if (!VerifyWithEnumerator(action.Position, prevAction?.Position, positionsLeft, hand))
					{
						throw new InvalidHandDataException($"Action {action} is out of order", hand);
					}

                    if (prevAction != null)
                    {
                        if (prevAction.IsAllin || prevAction.Type == ActionTypes.Fold)
                        {
                            positionsLeft.Remove(prevAction.Position);
                        }
                    }

					prevAction = action;

                    if (action.IsAllin || action.Type == ActionTypes.Fold)
					{
						positionsLeftPostflop.Remove(action.Position);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool VerifyWithEnumerator(Positions position, Positions? prevActionPosition, List<Positions> positionsLeft, Hand hand)
		{
			// With no earlier action on the street, the actor must be first in the sorted list.
			if (prevActionPosition == null)
			{
				return positionsLeft.First() == position;
			}

            // This handles the wrap-around: with the list [A, B, C] and C having just acted, the
            // next actor must be A.
            if (prevActionPosition.Value == positionsLeft.Last())
            {
                return positionsLeft.First() == position;
            }

            int actionPositionIndex = positionsLeft.IndexOf(position);
		    int lastActionPositionIndex = positionsLeft.IndexOf(prevActionPosition.Value);
			if (actionPositionIndex == -1 || lastActionPositionIndex == -1)
			    throw new InvalidHandDataException("Positions set should contain previous and next positions", hand);


			// Otherwise the actor must sit right after the previous one: with [A, B, C], only B
			// passes after A.
			return actionPositionIndex == lastActionPositionIndex + 1;
		}
	}
}
