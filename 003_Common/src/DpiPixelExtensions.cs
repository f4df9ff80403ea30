using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Converts between device pixels and WPF's DPI-independent units (1/96 inch) using the
    /// system DPI, read once from the screen.
    /// </summary>
    public static class DpiPixelExtensions
    {
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        private static readonly Lazy<Point> Scale = new Lazy<Point>(() =>
        {
            var hdc = GetDC(IntPtr.Zero);
            try
            {
                return new Point(GetDeviceCaps(hdc, LOGPIXELSX) / 96.0, GetDeviceCaps(hdc, LOGPIXELSY) / 96.0);
            }
            finally
            {
                ReleaseDC(IntPtr.Zero, hdc);
            }
        });

        /// <summary>
        /// Device pixels per DPI-independent unit horizontally (X) and vertically (Y), e.g. 1.25 at
        /// 120 DPI.
        /// </summary>
        internal static Point PixelsPerDpiPixel => Scale.Value;

        public static double FromDpiPixelsToPixels(double dpiPixels)
        {
            return dpiPixels * Scale.Value.X;
        }

        /// <summary>
        /// Converts a rectangle given in device pixels to DPI-independent units.
        /// </summary>
        public static Rect InDpiPixels(this Rect pixels)
        {
            var scale = Scale.Value;
            return new Rect(pixels.X / scale.X, pixels.Y / scale.Y, pixels.Width / scale.X, pixels.Height / scale.Y);
        }
    }
}
