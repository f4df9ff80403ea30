/*
 * Collects, for one preflop range group, the preflop hand numbers seen into a range and the ids of
 * the game hands behind them.
 */
#region using

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Model;
using ZenreVex.Poker.Entities;

#endregion



namespace ZenreVex.DataModel
{
	public class PreflopRangeGroupData
	{
		public PreflopRangeGroup Group;

		public PreflopRangeHoldem IntersectionRange;

		/// <summary>
		/// Stores all GameHands ids
		/// </summary>
		private List<int> handIds;

		/// <summary>
		/// Stores all GameHands ids
		/// </summary>
		public List<int> HandIds
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.handIds; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.handIds = value; }
		}

		public int HandsCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.HandIds.Count; }
		}

		/// <summary>
		/// The caller must assign IntersectionRange and HandIds before either overload runs;
		/// neither is created here, and HandsCount also reads the list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddPreflopHand(int handNumber, int handId)
		{
			this.IntersectionRange.AddHandNumber(handNumber);
			this.HandIds.Add(handId);
		}

		/// <summary>
		/// Adds one preflop hand number together with all game-hand ids that share it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddPreflopHand(int preflopHandNumber, List<int> handIds)
		{
			this.IntersectionRange.AddHandNumber(preflopHandNumber);
			this.HandIds.AddRange(handIds);
		}
	}
}
