/*
 * Finds the working area of the monitor that contains a point, meaning its bounds minus the
 * taskbar and docked bars, through user32 MonitorFromPoint and GetMonitorInfo. Points come in as
 * WPF device-independent units and are converted to physical pixels for the API. The resulting
 * rectangle is converted back to device-independent units.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using Point = System.Windows.Point;

namespace Common
{
    public partial class WorkingAreaProvider
    {
        #region WinApi Helpers

        [DllImport("user32.dll", SetLastError = true)]
        private static extern nint MonitorFromPoint(System.Drawing.Point p, MonitorFrom monitorFrom);

        /// <summary>
        /// Field order and types must match the native MONITORINFO layout, because the struct is
        /// passed by reference to GetMonitorInfo.
        /// </summary>
        private struct MonitorInfoEx
        {
            public int size;
            public WinApiHelper.RECT monitor;
            public WinApiHelper.RECT work;
            public uint flags;
        }

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(nint hMonitor, ref MonitorInfoEx lpmi);

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect GetMonitorAreaUnderMouse()
        {
            return GetMonitorArea(MousePositionProvider.GetMousePositionOnScreen());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect GetMonitorArea(Point point)
        {
            // The converted coordinates are truncated to int. ReturnNull makes the call yield
            // zero, rather than a nearest monitor, when the point lies on no monitor.
            nint hMonitor = MonitorFromPoint(
                p: new System.Drawing.Point(
                    ((int) (DpiPixelExtensions.FromDpiPixelsToPixels(point.X))),
                    ((int) (DpiPixelExtensions.FromDpiPixelsToPixels(point.Y)))),
                monitorFrom: MonitorFrom.ReturnNull);

            // cant determine monitor that contains whole window.
            // take unsafe solution and get monitor at leftTop corner
            // at most cases it should work approximately the same
            if (hMonitor == System.IntPtr.Zero)
                hMonitor = MonitorFromPoint(new System.Drawing.Point(1, 1), MonitorFrom.ReturnNull);

            // If the fallback point also finds no monitor, the method throws instead of returning
            // an empty rectangle.
            if (hMonitor != System.IntPtr.Zero)
            {
                MonitorInfoEx monitorInfoEx = new MonitorInfoEx();
                // GetMonitorInfo needs size set before the call so it knows which structure it is
                // filling.
                monitorInfoEx.size = Marshal.SizeOf(monitorInfoEx);
                GetMonitorInfo(hMonitor, ref monitorInfoEx);

                // Only the work rectangle is used; the full monitor bounds are ignored.
                return WinApiHelper
                    .ToRect(monitorInfoEx.work)
                    .InDpiPixels();
            }

            throw new System.InvalidOperationException(
                message: "hMonitor is zero." +
                         "Error code = " + WinApiHelper.GetLastError());
        }
    }
}
