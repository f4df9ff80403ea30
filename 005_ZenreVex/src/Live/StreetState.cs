/*
 * Records the actions taken on one street of a live hand. Converts them to and from the StreetData
 * used by hand parsing, attaching board cards from a BoardStateLive on the way out. CompareOrThrow
 * checks two street states action by action and throws on the first difference.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Live.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
	public class StreetState
	{
		public Streets Street;
		public List<ActionLive> Actions = new List<ActionLive>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddAction(ActionLive actionLive)
		{
			this.Actions.Add(actionLive);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static StreetState FromStreetData(StreetData streetData, HandStateLive hand)
		{
			return new StreetState
			{
				Street = streetData.Street,
				Actions = streetData.Actions.ToList((ActionInHand x) => ActionLive.FromActionInHand(x, hand))
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreetData ToStreetData(BoardStateLive boardState)
		{
			return new StreetData
			{
				Street = this.Street,
				Actions = this.Actions.ToList((ActionLive x) => x.ToActionInHand()),
				BoardCards = ((this.Street != Streets.Preflop) ? boardState.GetBoardCards(this.Street) : null),
				StreetBoardCards = ((this.Street != Streets.Preflop) ? boardState.GetStreetCards(this.Street) : null),
				BoardStreetCard = ((this.Street <= Streets.Flop) ? null : boardState.Board.GetBoardLastCard(this.Street))
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CompareOrThrow(StreetState other)
		{
			if (this.Street != other.Street)
			{
				throw new InvalidHandDataException("StreetState.Street comparison failed", null);
			}
			// The street and the count are checked first, so the loop below never indexes past the
			// other list. The first unequal action fails with its index and both actions in the
			// message.
			if (this.Actions.Count != other.Actions.Count)
			{
				throw new InvalidHandDataException("Actions.Count comparison failed", null);
			}
			for (int i = 0; i < this.Actions.Count; i++)
			{
				if (!this.Actions[i].Equals(other.Actions[i]))
				{
					throw new InvalidHandDataException(string.Format("Actions[{0}] comparison failed: {1} vs. {2}", new object[]
					{
						i,
						this.Actions[i],
						other.Actions[i]
					}), null);
				}
			}
		}
	}
}
