/*
 * Maps each of the six blinds-versus-steal RequiredStats values to a StatBuilder chain. In each
 * chain, the villain's first non-fold action is a raise from the button, and the player then
 * folds, calls or raises from the big or small blind. The chains differ only in the player's
 * action and blind.
 */
namespace ZenreVex.Model
{
	#region Using Directives

using System;
using System.Runtime.CompilerServices;

#endregion

	public class RequiredStatsBuilder
	{
		#region Static Fields and Constants

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static StatBuilder
		Build(RequiredStats stat)
		{
			switch(stat)
			{
				case RequiredStats.FoldToStealBBvsBTN:
					return StatBuilder.Create()
						.VillainRaises.FirstNonFoldAction.FromBTN.PlayerFolds.FromBB;

				case RequiredStats.FoldToStealSBvsBTN:
					return StatBuilder.Create()
						.VillainRaises.FirstNonFoldAction.FromBTN.PlayerFolds.FromSB;

				case RequiredStats.CallToStealBBvsBTN:
					return StatBuilder.Create()
						.VillainRaises.FirstNonFoldAction.FromBTN.PlayerCalls.FromBB;

				case RequiredStats.CallToStealSBvsBTN:
					return StatBuilder.Create()
						.VillainRaises.FirstNonFoldAction.FromBTN.PlayerCalls.FromSB;

				case RequiredStats.RaiseToStealBBvsBTN:
					return StatBuilder.Create()
						.VillainRaises.FirstNonFoldAction.FromBTN.PlayerRaises.FromBB;

				case RequiredStats.RaiseToStealSBvsBTN:
					return StatBuilder.Create()
						.VillainRaises.FirstNonFoldAction.FromBTN.PlayerRaises.FromSB;

				// Any other RequiredStats value throws NotImplementedException naming that value,
				// so a new member needs its own case here to be buildable.
				default:
					throw new NotImplementedException(string.Format("Building required stat {0} is not implemented", stat));
			}
		}

		#endregion
	}
}
