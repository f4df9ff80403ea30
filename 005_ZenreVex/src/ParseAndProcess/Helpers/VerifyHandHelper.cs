/*
 * Runs the three hand verifiers in turn and stops at the first exception.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess.Helpers
{
	public class VerifyHandHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool VerifyOrCatch(Hand hand)
		{
			try
			{
				VerifyFinalState(hand);
				return true;
			}
			catch
			{
				// An exception of any type becomes false, so callers get only a pass or fail
				// result.
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void VerifyFinalState(Hand hand)
		{
			new VerifyActionAfterFoldOrAllin().Verify(hand);
			new VerifyHandActionOnStreet().Verify(hand);
			new VerifyHandActionOrder().Verify(hand);
		}
	}
}
