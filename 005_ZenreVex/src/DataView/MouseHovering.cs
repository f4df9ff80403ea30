using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hover event of an element or a text run: raised when the mouse stays over it for DelayMs
    /// (400 ms unless set). Leaving before that cancels it.
    /// </summary>
    public static class MouseHovering
    {
        public const int DefaultDelayMs = 400;

        public static readonly RoutedEvent MouseHoverEvent = EventManager.RegisterRoutedEvent(
            "MouseHover", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MouseHovering));

        public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached(
            "Enable", typeof(bool), typeof(MouseHovering), new PropertyMetadata(false, OnEnableChanged));

        public static readonly DependencyProperty DelayMsProperty = DependencyProperty.RegisterAttached(
            "DelayMs", typeof(int), typeof(MouseHovering), new PropertyMetadata(DefaultDelayMs));

        private static readonly DependencyProperty TimerProperty = DependencyProperty.RegisterAttached(
            "Timer", typeof(DispatcherTimer), typeof(MouseHovering), new PropertyMetadata(null));

        public static bool GetEnable(DependencyObject obj) => (bool)obj.GetValue(EnableProperty);

        public static void SetEnable(DependencyObject obj, bool value) => obj.SetValue(EnableProperty, value);

        public static int GetDelayMs(DependencyObject obj) => (int)obj.GetValue(DelayMsProperty);

        public static void SetDelayMs(DependencyObject obj, int value) => obj.SetValue(DelayMsProperty, value);

        public static void AddMouseHoverHandler(DependencyObject obj, RoutedEventHandler handler)
        {
            if (obj is UIElement element)
                element.AddHandler(MouseHoverEvent, handler);
            else if (obj is ContentElement contentElement)
                contentElement.AddHandler(MouseHoverEvent, handler);
        }

        public static void RemoveMouseHoverHandler(DependencyObject obj, RoutedEventHandler handler)
        {
            if (obj is UIElement element)
                element.RemoveHandler(MouseHoverEvent, handler);
            else if (obj is ContentElement contentElement)
                contentElement.RemoveHandler(MouseHoverEvent, handler);
        }

        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var enable = (bool)e.NewValue;
            if (d is UIElement element)
            {
                element.MouseEnter -= OnMouseEnter;
                element.MouseLeave -= OnMouseLeave;
                if (enable)
                {
                    element.MouseEnter += OnMouseEnter;
                    element.MouseLeave += OnMouseLeave;
                }
            }
            else if (d is ContentElement contentElement)
            {
                contentElement.MouseEnter -= OnMouseEnter;
                contentElement.MouseLeave -= OnMouseLeave;
                if (enable)
                {
                    contentElement.MouseEnter += OnMouseEnter;
                    contentElement.MouseLeave += OnMouseLeave;
                }
            }
        }

        private static void OnMouseEnter(object sender, MouseEventArgs e)
        {
            var d = (DependencyObject)sender;
            var timer = (DispatcherTimer)d.GetValue(TimerProperty);
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Tick += (s, a) =>
                {
                    timer.Stop();
                    var args = new RoutedEventArgs(MouseHoverEvent, d);
                    if (d is UIElement element)
                        element.RaiseEvent(args);
                    else if (d is ContentElement contentElement)
                        contentElement.RaiseEvent(args);
                };
                d.SetValue(TimerProperty, timer);
            }

            timer.Interval = TimeSpan.FromMilliseconds(Math.Max(1, GetDelayMs(d)));
            timer.Stop();
            timer.Start();
        }

        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            ((DispatcherTimer)((DependencyObject)sender).GetValue(TimerProperty))?.Stop();
        }
    }
}
