/*
 * Places a seat's default HUD origin on an ellipse with semi-axes 1 and 0.68. The angle is spread
 * by seat, and the point is mapped to fractions of the table scaled by 0.9 horizontally and 0.8
 * vertically.
 */
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Hud
{
    public class HudOriginsProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetOrigin(int seatNmb, int tableSize)
        {
            // Seat 0 skips the ellipse and uses a fixed point.
            if (seatNmb == 0)
                return new Point(0.60794044665012406, 0.051457975986277875);

            var origin = new Point();

            double a = 1;
            double b = 0.68;
            double e = Math.Sqrt(1.0 - Math.Pow(b / a, 2.0));
            // This is integer division, so a 7-seat table steps by 51 degrees, and a tableSize of
            // 0 throws. Seat 1 sits at 90 degrees, the top of the ellipse.
            double degree = 90 - (360 / tableSize) * (seatNmb - 1);
            double x, y, r;

            x = Math.Cos(6.28 * degree / 360);
            y = Math.Sin(6.28 * degree / 360);
            r = b / Math.Sqrt(1 - Math.Pow(e, 2) * Math.Pow(x, 2));

            // For seat 1, x is about 0 and y about 1, and r is 0.68. That gives X = 0.5·0.9 = 0.45
            // and Y = (1−1)·0.8 = 0.
            origin.X = ((r * x + a) / 2.0) * 0.9;
            origin.Y = (1 - ((r * y + b) / 2.0) * a / b) * 0.8;
            
            return origin;
        }
    }
}
