/*
 * Orders positions for preflop play: Straddle sorts after every other position, and the rest sort
 * by descending enum value.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
  /// <summary>
  /// Compares positions in preflop
  /// </summary>
  public class PositionsPreflopComparer : IComparer<Positions>
  {
    #region IComparer Members

    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    public int Compare(Positions x, Positions y)
    {
      int xi = (int) x, yi = (int) y;

      if (x == y)
        return 0;

      // Straddle is checked before the numeric comparison, so its own enum value never affects its
      // place.
      if (x == Positions.Straddle)
        return 1;

      if (y == Positions.Straddle)
        return -1;

      // A higher enum value returns -1, so it sorts first.
      if (xi > yi)
        return -1;
      return 1;
    }

    #endregion
  }
}
