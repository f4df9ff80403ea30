/*
 * Attached properties that record whether the pointer has moved beyond a small distance over an
 * element after monitoring starts. Turning Enable on hooks PreviewMouseMove and stores the pointer
 * position relative to the element, either at once or at Loaded. Each move compares the current
 * position with that start, and once the distance exceeds MaxDelta the handler sets MouseMovedOnce
 * and unhooks itself.
 */
using System.Windows;
using System.Windows.Input;

namespace Common
{
    public static class MouseMoveMonitor
    {
        /// <summary>
        /// Attaches the move handler when set to true and detaches it when set to false; the start
        /// position is taken when the element is loaded.
        /// </summary>
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(MouseMoveMonitor),
                                    new PropertyMetadata(false, OnMouseMovedEnableChanged));

        /// <summary>
        /// Set to true by the move handler and never reset in this class, so it stays true even if
        /// monitoring is turned off and on again.
        /// </summary>
        public static readonly DependencyProperty MouseMovedOnceProperty =
            DependencyProperty.RegisterAttached("MouseMovedOnce", typeof(bool), typeof(MouseMoveMonitor),
                                    new PropertyMetadata(false));

        /// <summary>
        /// Threshold compared with a strict greater-than and defaulting to 2, so a distance of
        /// exactly 2 does not count as a move.
        /// </summary>
        public static readonly DependencyProperty MaxDeltaProperty =
            DependencyProperty.RegisterAttached("MaxDelta", typeof(double), typeof(MouseMoveMonitor),
                                    new PropertyMetadata(2D));

        /// <summary>
        /// Each monitored element stores its own start position.
        /// </summary>
        private static readonly DependencyProperty InitPosProperty =
            DependencyProperty.RegisterAttached("InitPos", typeof(Point), typeof(MouseMoveMonitor),
                                    new PropertyMetadata(default(Point)));

        public static bool GetEnable(DependencyObject obj) => (bool)obj.GetValue(EnableProperty);

        public static void SetEnable(DependencyObject obj, bool value) => obj.SetValue(EnableProperty, value);

        public static bool GetMouseMovedOnce(DependencyObject obj) => (bool)obj.GetValue(MouseMovedOnceProperty);

        public static void SetMouseMovedOnce(DependencyObject obj, bool value) => obj.SetValue(MouseMovedOnceProperty, value);

        public static double GetMaxDelta(DependencyObject obj) => (double)obj.GetValue(MaxDeltaProperty);

        public static void SetMaxDelta(DependencyObject obj, double value) => obj.SetValue(MaxDeltaProperty, value);

        private static void OnMouseMovedEnableChanged(DependencyObject d,
                                                     DependencyPropertyChangedEventArgs e)
        {
            if(d is FrameworkElement el)
            {
                // Unsubscribing first means a change to false detaches the handler and a change to
                // true never subscribes it twice.
                el.PreviewMouseMove -= MonitorPositionMove;
                if(!(bool)e.NewValue)
                    return;
                el.PreviewMouseMove += MonitorPositionMove;

                // A Loaded lambda is never removed, so every later Loaded event records the start
                // position again.
                if(el.IsLoaded)
                    el.SetValue(InitPosProperty, Mouse.GetPosition(el));
                else
                    el.Loaded += (s, e1) => { el.SetValue(InitPosProperty, Mouse.GetPosition(el)); };
            }
        }

        private static void MonitorPositionMove(object sender, MouseEventArgs e)
        {
            var elem = (UIElement)sender;

            if(elem != null)
            {
                var pos = Mouse.GetPosition(elem);

                // If DistanceTo returns 2.5 with the default MaxDelta of 2, the flag is set; a
                // result of 2.0 is not enough.
                if(pos.DistanceTo((Point)elem.GetValue(InitPosProperty)) > GetMaxDelta(elem))
                {
                    SetMouseMovedOnce(elem, true);
                    // Enable stays true after this unhook, so setting it true again raises no
                    // change; it must go to false first to re-arm monitoring.
                    elem.PreviewMouseMove -= MonitorPositionMove;
                }
            }
        }

        /// <summary>
        /// Returns the same element for chaining; passing false detaches monitoring.
        /// </summary>
        public static T SetToMonitorMouseMove<T>(this T el, bool value = true) where T: DependencyObject
        {
            SetEnable(el, value);

            return el;
        }
    }
}
