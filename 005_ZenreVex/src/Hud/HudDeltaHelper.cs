/*
 * Places a seat's HUD inside a HUD area that extends the table window by a gap on each side. A
 * relative seat origin is scaled to the window size, shifted by the gap and offset by the user's
 * saved delta. If that lands outside the area, the matching saved deltas are deleted and the
 * origin without a delta is used.
 */
using Common;
using ZenreVex.ParseAndProcess;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
namespace ZenreVex.Hud
{
    public class HudDeltaHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetPosition(HudDeltaParams pars, Size tableWindowAreSize, double hudAreaGapX, double hudAreaGapY)
        {
            var deltas = ConfigHudDeltas.I;

            var delta = deltas.GetDelta(pars);

            Point pos;
            // PokerMaster tables take their origin from their own config, and all other rooms use
            // the shared origins provider.
            if (pars.Room == Poker.Rooms.PokerMaster)
            {
                pos = ZenreVex.PokerMaster.ConfigPokerMaster.I.GetHudOrigin(pars.TableSize, pars.SeatNmb);
            }
            else
            {
                pos = HudOriginsProvider.GetOrigin(pars.SeatNmb, pars.TableSize);
            }
            // Origin (0.5, 0.2) on an 800x600 window with gaps 50 and 40 gives (400, 120), then
            // (450, 160); a delta of (0.1, 0) then moves it to (530, 160).
            var withDeltaPos = pos.Scale(tableWindowAreSize.Width, tableWindowAreSize.Height).Shift(hudAreaGapX, hudAreaGapY).Shift(delta.X * tableWindowAreSize.Width, delta.Y * tableWindowAreSize.Height);
            if (!IsInVisibleArea(withDeltaPos, tableWindowAreSize, hudAreaGapX, hudAreaGapY))
            {
                // Out-of-area deltas are removed from the config and saved, so the same bad offset
                // is not applied next time.
                deltas.HudUserDeltas.RemoveAll(x => x.Hits(pars));
                
                deltas.Save();

                return pos.Scale(tableWindowAreSize.Width, tableWindowAreSize.Height).Shift(hudAreaGapX, hudAreaGapY);
            }
            return withDeltaPos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInVisibleArea(Point point, Size tableWindowAreaSize, double hudAreaGapX, double hudAreaGapY)
        {
            Size hudAreaSize = GetHudAreaSize(tableWindowAreaSize, hudAreaGapX, hudAreaGapY);

            // The bounds are inclusive, so points exactly on the edge count as visible.
            return 0 <= point.X && point.X <= hudAreaSize.Width && 0 <= point.Y && point.Y <= hudAreaSize.Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Size GetHudAreaSize(Size tableWindowAreaSize, double hudAreaGapX, double hudAreaGapY)
        {
            return new Size(tableWindowAreaSize.Width + 2 * hudAreaGapX, tableWindowAreaSize.Height + 2 * hudAreaGapY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetDeltaToHitVisibleArea(Point position, Size hudAreaSize)
        {
            // Clamps to the area; for position (-20, 700) in a 900x680 area the projection is (0,
            // 680) and the returned delta is (20, -20).
            Point projection = new Point(Math.Max(0, Math.Min(position.X, hudAreaSize.Width)), Math.Max(0, Math.Min(position.Y, hudAreaSize.Height)));
            return new Point(projection.X - position.X, projection.Y - position.Y);
        }
    }
}
