/*
 * Tracks the pot during a live hand as two amounts, the chips gathered in the center and the total
 * pot, and lets two such states be checked against each other.
 */
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
	public class PotStateLive
	{
		public double PotInCenter;
		public double TotalPot;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandleDeal()
		{
			// On a deal the center amount is added into TotalPot, and the center starts again from
			// zero.
			this.TotalPot += this.PotInCenter;
			this.PotInCenter = (double)0L;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandlePotInCenterChanged(double potInCenter)
		{
			this.PotInCenter = potInCenter;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CompareOrThrow(PotStateLive other)
		{
			// Both amounts must match within 1E-06; otherwise the hand data is rejected with both
			// states in the message.
			if (!other.PotInCenter.IsAlmostEqual(this.PotInCenter, 1E-06) || !other.TotalPot.IsAlmostEqual(this.TotalPot, 1E-06))
			{
				throw new InvalidHandLiveDataException(string.Format("Comparing two pot states has failed: {0} vs. {1}", this, other));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PotStateLive FromHandFrame(HandFrame handFrame)
		{
			double num;
			double num2;
			if (handFrame.Pot == null)
			{
				// Without a recorded pot, the total is what players have put in from their initial
				// stacks, and the center is that total less the bets still in front of them.
				// Example: stacks of 100 and 100 falling to 90 and 95 with bets of 4 and 4 give a
				// total of 15 and a center of 7.
				num = handFrame.PlayerFrames.Sum((PlayerFrame x) => x.Player.InitialStacksize - x.Stacksize);
				num2 = num - handFrame.PlayerFrames.Sum((PlayerFrame x) => x.BetAmount);
			}
			else
			{
				num = handFrame.Pot?.TotalPot ?? (double)0L;
				num2 = handFrame.Pot?.PotInCenter ?? (double)0L;
			}
			return new PotStateLive
			{
				TotalPot = num,
				PotInCenter = num2
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Format("{0} in center of {1}", this.PotInCenter, this.TotalPot);
		}
	}
}
