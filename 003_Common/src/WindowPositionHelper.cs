/*
 * Keeps WPF windows inside a monitor's working area. Every placement first builds the rectangle of
 * allowed top-left corners, which is the working area shrunk by the window's size. It then moves
 * the window to the point that GetNearestPointTo returns for a wanted spot: the mouse, a given
 * point, or the window's current corner. Two attached bool properties hook this into XAML, one
 * placing the window near the mouse on load and one re-clamping it whenever its size changes. The
 * Set... methods defer placement to Loaded, while the Move... methods act at once and need a
 * window that has already been measured.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;
using Point = System.Windows.Point;

namespace Common
{
    public static class WindowPositionHelper
    {
        /// <summary>
        /// The change callback ignores the new value. Any real change, whether to true or to false,
        /// registers another Loaded placement near the mouse position at that moment.
        /// </summary>
        public static readonly DependencyProperty OpenNearMouseToFitMonitorProperty = DependencyProperty
            .RegisterAttached("OpenNearMouseToFitMonitor", typeof (bool), typeof (WindowPositionHelper),
                new PropertyMetadata(false, (a, b) =>
                {
                    Point mousePoint = MousePositionProvider.GetMousePositionOnScreen();
                    a.Cast<Window>()
                        .SetOpenNearPointToFitArea(WorkingAreaProvider.GetMonitorArea(mousePoint), mousePoint);
                }));

        public static readonly DependencyProperty AdjustPositionToFitMonitorProperty = DependencyProperty
            .RegisterAttached("AdjustPositionToFitMonitor", typeof (bool), typeof (WindowPositionHelper),
                new PropertyMetadata(false, (a, b) =>
                {
                    Window wnd = (Window) a;
                    // Each time the property changes, the handler is removed and added again only
                    // while the property is true, so at most one is attached.
                    wnd.SizeChanged -= OnSizeChangedAdjustPosition;
                    if ((bool) b.NewValue)
                        wnd.SizeChanged += OnSizeChangedAdjustPosition;
                }));

        /// <summary>
        /// Runs on every size change while AdjustPositionToFitMonitor is true. The monitor is
        /// picked by the window's current top-left corner.
        /// </summary>
        private static void OnSizeChangedAdjustPosition(object s, SizeChangedEventArgs e1)
        {
            Window wnd = (Window) s;
            // Before load the window has no final size or position, so changes are skipped.
            if (!wnd.IsLoaded)
                return;

            var nearestPoint =
                GetPossibleTopLeftCornerArea(
                        WorkingAreaProvider.GetMonitorArea(new Point(wnd.Left, wnd.Top)),
                        wnd.ActualWidth,
                        wnd.ActualHeight)
                    .GetNearestPointTo(new Point(wnd.Left, wnd.Top));

            // Setting Left and Top moves the window without resizing it, so this handler does not
            // trigger itself again through SizeChanged.
            wnd.Left = nearestPoint.X;
            wnd.Top = nearestPoint.Y;
        }

        /// <summary>
        /// A window whose top-left corner lies in this rectangle fits entirely inside the working
        /// area. Example: an area at (0,0) sized 1920×1040 and a 400×300 window give corners from
        /// (0,0) to (1520,740). A window larger than the area clamps the size to 0, which leaves
        /// only the area's top-left point, so the window overhangs to the right or bottom.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect GetPossibleTopLeftCornerArea(Rect workingArea, double wndWidth, double wndHeight)
        {
            return new Rect(
                x: workingArea.X,
                y: workingArea.Y,
                width: Math.Max(0, workingArea.Width - wndWidth),
                height: Math.Max(0, workingArea.Height - wndHeight));
        }

        /// <summary>
        /// Standard attached-property accessors, used from XAML and by the extension methods below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetOpenNearMouseToFitMonitor(DependencyObject obj)
        {
            return (bool) obj.GetValue(OpenNearMouseToFitMonitorProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetOpenNearMouseToFitMonitor(DependencyObject obj, bool value)
        {
            obj.SetValue(OpenNearMouseToFitMonitorProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetAdjustPositionToFitMonitor(DependencyObject obj)
        {
            return (bool) obj.GetValue(AdjustPositionToFitMonitorProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetAdjustPositionToFitMonitor(DependencyObject obj, bool value)
        {
            obj.SetValue(AdjustPositionToFitMonitorProperty, value);
        }

        /// <summary>
        /// Switching the property on attaches the SizeChanged handler. The window is returned so
        /// calls can be chained.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window AdjustPositionToFitMonitor(this Window wnd)
        {
            SetAdjustPositionToFitMonitor(wnd, true);
            return wnd;
        }

        /// <summary>
        /// Placement waits for Loaded because ActualWidth and ActualHeight are only measured by
        /// then. areaToFit and pointToOpen are captured as passed, so the monitor is not looked up
        /// again at load time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window SetOpenNearPointToFitArea(this Window wnd, Rect areaToFit, Point pointToOpen)
        {
            wnd.Loaded += (s, e) =>
            {
                var nearestPoint =
                    GetPossibleTopLeftCornerArea(areaToFit, wnd.ActualWidth, wnd.ActualHeight)
                        .GetNearestPointTo(pointToOpen);

                wnd.Left = nearestPoint.X;
                wnd.Top = nearestPoint.Y;
            };

            return wnd;
        }

        /// <summary>
        /// Acts at once and keeps the window's current corner as the target, but fits it to the
        /// monitor under the mouse, not the monitor that holds the window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MoveWindowToFitMonitor(this Window wnd)
        {
            var nearestPoint =
                GetPossibleTopLeftCornerArea(WorkingAreaProvider.GetMonitorAreaUnderMouse(), wnd.ActualWidth, wnd.ActualHeight)
                    .GetNearestPointTo(new Point(wnd.Left, wnd.Top));

            wnd.Left = nearestPoint.X;
            wnd.Top = nearestPoint.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T SetOpenInCenterMouse<T>(this T wnd) where T : Window
        {
            // The mouse position is read now, when the method is called, but the monitor area is
            // read later, on Loaded.
            Point mousePos = MousePositionProvider.GetMousePositionOnScreen();
            wnd.Loaded += (s, e) =>
            {
                // Shifting the mouse point back by half the window size aims the window's centre
                // at the mouse. Example: mouse at (800,600) and a 400×300 window give a target
                // corner of (600,450) before clamping.
                Point nearestPoint =
                    GetPossibleTopLeftCornerArea(WorkingAreaProvider.GetMonitorAreaUnderMouse(), wnd.ActualWidth, wnd.ActualHeight)
                        .GetNearestPointTo(mousePos.Shift(-wnd.ActualWidth/2, -wnd.ActualHeight/2));

                wnd.Left = nearestPoint.X;
                wnd.Top = nearestPoint.Y;
            };
            return wnd;
        }

        /// <summary>
        /// Immediate counterpart of SetOpenInCenterMouse, for a window that is already loaded and
        /// measured.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MoveCenterToMouse(this Window wnd)
        {
            Point mousePos = MousePositionProvider.GetMousePositionOnScreen();
            Point nearestPoint =
                GetPossibleTopLeftCornerArea(WorkingAreaProvider.GetMonitorAreaUnderMouse(), wnd.ActualWidth, wnd.ActualHeight)
                    .GetNearestPointTo(mousePos.Shift(-wnd.ActualWidth/2, -wnd.ActualHeight/2));

            wnd.Left = nearestPoint.X;
            wnd.Top = nearestPoint.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window SetToOpenNearMouseToFitMonitor(this Window wnd, double dx = 0, double dy = 0)
        {
            // dx and dy offset the target corner from the mouse. With the mouse at (100,100) and
            // dx = 10, dy = 20, the target is (110,120) before clamping.
            Point prevMousePos = MousePositionProvider.GetMousePositionOnScreen();
            Point pointToOpen = new Point(prevMousePos.X + dx, prevMousePos.Y + dy);
            wnd.SetOpenNearPointToFitArea(WorkingAreaProvider.GetMonitorAreaUnderMouse(), pointToOpen);
            return wnd;
        }
    }
}
