/*
 * Groups the six blinds-versus-button-steal RequiredStats by the player's response, and maps Fold,
 * Call or Raise to the matching group or to its big blind or small blind member. The groups are
 * static read-only wrappers shared by every caller. Any other action type throws
 * InvalidOperationException.
 */
namespace ZenreVex.Model
{
	#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using ZenreVex.Poker;

#endregion

	/// <summary>
	///     Helper for building required stats in actions
	/// </summary>
	public static class RequiredStatsHelper
	{
		#region Static Fields and Constants

		/// <summary>
		/// Each group holds the BB stat first and the SB stat second.
		/// </summary>
		public static readonly ReadOnlyCollection<RequiredStats> FoldToStealStats =
			new ReadOnlyCollection<RequiredStats>
				(
					new[]
					{
						RequiredStats.FoldToStealBBvsBTN,
						RequiredStats.FoldToStealSBvsBTN
					});

		public static readonly ReadOnlyCollection<RequiredStats> CallToStealStats =
			new ReadOnlyCollection<RequiredStats>
				(
					new[]
					{
						RequiredStats.CallToStealBBvsBTN,
						RequiredStats.CallToStealSBvsBTN,
					});

		public static readonly ReadOnlyCollection<RequiredStats> RaiseToStealStats =
			new ReadOnlyCollection<RequiredStats>
				(
					new[]
					{
						RequiredStats.RaiseToStealBBvsBTN,
						RequiredStats.RaiseToStealSBvsBTN
					});

		#endregion

		#region Public Methods and Operators

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReadOnlyCollection<RequiredStats>
		GetBlindsVsStealStats(ActionTypes actionType)
		{
			// Returns the shared wrapper itself, so repeated calls give the same object, and it
			// cannot be changed through this reference.
			switch(actionType)
			{
				case ActionTypes.Fold:
					return FoldToStealStats;

				case ActionTypes.Call:
					return CallToStealStats;

				case ActionTypes.Raise:
					return RaiseToStealStats;

				default:
					throw new InvalidOperationException("No blinds vs steal stats for action " + actionType);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RequiredStats GetBlindsVsStealBbStat(ActionTypes actionType)
		{
			// Picks the BB member of the group GetBlindsVsStealStats returns for the same action;
			// for example, Call gives CallToStealBBvsBTN.
			switch(actionType)
			{
				case ActionTypes.Fold:
					return RequiredStats.FoldToStealBBvsBTN;

				case ActionTypes.Call:
					return RequiredStats.CallToStealBBvsBTN;

				case ActionTypes.Raise:
					return RequiredStats.RaiseToStealBBvsBTN;

				default:
					throw new InvalidOperationException("No blinds vs steal BB for action " + actionType);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RequiredStats GetBlindsVsStealSbStat(ActionTypes actionType)
		{
			// The SB counterpart of GetBlindsVsStealBbStat; for example, Raise gives
			// RaiseToStealSBvsBTN.
			switch(actionType)
			{
				case ActionTypes.Fold:
					return RequiredStats.FoldToStealSBvsBTN;

				case ActionTypes.Call:
					return RequiredStats.CallToStealSBvsBTN;

				case ActionTypes.Raise:
					return RequiredStats.RaiseToStealSBvsBTN;

				default:
					throw new InvalidOperationException("No blinds vs steal SB for action " + actionType);
			}
		}

		#endregion
	}
}
