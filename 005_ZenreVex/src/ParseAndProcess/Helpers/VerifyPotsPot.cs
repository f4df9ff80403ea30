/*
 * For one room only, checks that the players' amounts won sum to minus the rake within 1e-6: with
 * a rake of 0.5, the sum must be -0.5.
 */
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
	public class VerifyPotsPot : IVerifyHand
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Verify(Hand hand)
		{
			// Every other room returns at once without any check.
			if (hand.Room != Rooms.PokerMaster)
			{
				return;
			}

			double sum = 0d;
			double sumPotWonAtSd = 0d;
			double sumEffInvestmentInHand = 0d;
			foreach (PlayerInHand player in hand.Players)
			{
				sum += player.AmountWonInHand;
				sumPotWonAtSd += player.PotWonAtSd;
				sumEffInvestmentInHand += player.EffInvestmentInHand;
			}

			if (!sum.IsAlmostEqual(-hand.Rake, 1e-6))
				throw new InvalidHandDataException($"The sum of amounts won should be {-hand.Rake} but was {sum}");
		}
	}
}
