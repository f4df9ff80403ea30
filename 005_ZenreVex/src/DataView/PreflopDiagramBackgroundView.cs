/*
 * A Grid that chooses a background brush for a diagram cell from its coordinates, using colours
 * read from ConfigPreflopDiagram. Each brush is built on first use and then cached in the
 * instance, so later changes to the config are not picked up by an existing view.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
  public class PreflopDiagramBackgroundView : Grid
  {
    private Brush suitBackgroundBrush;
    private Brush offsuitBackgroundBrush;
    private Brush suitForeground;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private Brush SuitBackgroundBrush()
    {
      if (suitBackgroundBrush == null)
      {
        suitBackgroundBrush = ConfigPreflopDiagram.I.SuitBackground.ToBrush();
      }
      return suitBackgroundBrush;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private Brush OffsuitBackgroundBrush()
    {
      if (offsuitBackgroundBrush == null)
      {
        offsuitBackgroundBrush = ConfigPreflopDiagram.I.OffsuitBackground.ToBrush();
      }
      return offsuitBackgroundBrush;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private Brush SuitForeground()
    {
      if (suitForeground == null)
      {
        suitForeground = ConfigPreflopDiagram.I.SuitBackground.ToBrush();
      }
      return suitForeground;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private Brush GetBackground(int x, int y)
    {
      // Cells with x greater than y get the suited brush, cells on the diagonal get the
      // SuitForeground brush, and cells with x below y get the offsuit brush.
      if (x > y)
      {
        return this.SuitBackgroundBrush();
      }
      if (x == y)
      {
        return this.SuitForeground();
      }
      return this.OffsuitBackgroundBrush();
    }
  }
}
