/*
 * Orders positions for postflop play, with higher weight first: SB, then BB, then Straddle, then
 * other positions by descending enum value.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
  /// <summary>
  /// Compares positions in postflop
  /// </summary>
  public class PositionsPostflopComparer : IComparer<Positions>
  {
    readonly int _numberOfPlayers;

    public PositionsPostflopComparer(int numberOfPlayers)
    {
      _numberOfPlayers = numberOfPlayers;
    }

    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    public int Compare(Positions x, Positions y)
    {
      // Different positions with equal weight fall through to return 1, so only identical
      // positions compare as equal.
      if (x == y)
        return 0;

      int xWeight = GetWeight(x), yWeight = GetWeight(y);
      if (xWeight > yWeight)
        return -1;

      return 1;
    }

    int GetWeight(Positions position)
    {
      // Heads-up, BB gets weight 1 and SB gets 0, so BB sorts ahead of SB.
      if (_numberOfPlayers == 2)
      {
        if (position == Positions.BB)
          return 0x1;
        if (position == Positions.SB)
          return 0x0;
      }

      // SB, BB and Straddle sort ahead only while other positions' enum values stay below 0x400.
      switch (position)
      {
        case Positions.SB:
          return 0x1000;
        case Positions.BB:
          return 0x800;
        case Positions.Straddle:
          return 0x400;
        default:
          return (int) position;
      }
    }
  }
}
