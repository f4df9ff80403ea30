/*
 * Names a hand stage: Preflop gives "Preflop", and every other stage gives "Postflop".
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
	public static class HandStageExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToAbbr(this HandStage stage)
		{
			return stage == HandStage.Preflop ? "Preflop" : "Postflop";
		}
	}
}
