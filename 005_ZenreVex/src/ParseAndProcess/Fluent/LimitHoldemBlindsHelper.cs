/*
 * Builds limit hold'em blind amounts from the two bet sizes. The small bet becomes the big blind,
 * and the small blind comes from a fixed table of stakes or, failing that, half the small bet
 * passed through RoundDeviation.
 */
using Common;
using ZenreVex.Common;

namespace ZenreVex.ParseAndProcess.Fluent
{
  public class LimitHoldemBlindsHelper
  {
    public static LimitHoldemBlinds GetBlinds(double bigBet, double smallBet)
    {
      var blinds = new LimitHoldemBlinds();
      blinds.BigBetAmount = bigBet;
      blinds.BbAmount = smallBet;
      // These stakes use a small blind other than half the small bet; for example, 0.05 gives 0.02
      // rather than 0.025.
      if (smallBet.IsAlmostEqual(0.05))
        blinds.SbAmount = 0.02;
      else if (smallBet.IsAlmostEqual(0.25))
        blinds.SbAmount = 0.1;
      else if (smallBet.IsAlmostEqual(3))
        blinds.SbAmount = 1;
      else if (smallBet.IsAlmostEqual(5))
        blinds.SbAmount = 2;
      else if (smallBet.IsAlmostEqual(25))
        blinds.SbAmount = 10;
      else
        blinds.SbAmount = (smallBet/2).RoundDeviation();
      return blinds;
    }
  }

  public class LimitHoldemBlinds
  {
    public double SbAmount;
    public double BbAmount;
    public double BigBetAmount;
  }
}
