using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    public static class MousePositionProvider
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT lpPoint);

        /// <summary>
        /// The cursor position on the screen in DPI-independent units, the units of Window.Left and
        /// Top.
        /// </summary>
        public static Point GetMousePositionOnScreen()
        {
            POINT p;
            GetCursorPos(out p);

            var scale = DpiPixelExtensions.PixelsPerDpiPixel;
            return new Point(p.X / scale.X, p.Y / scale.Y);
        }
    }
}
