using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Mouse leave that counts only when the mouse stays away for DelayMs: coming back before
    /// that cancels it, so a popup is not closed while the mouse crosses a gap.
    /// </summary>
    public static class MouseLeaveDelayed
    {
        public const int DelayMs = 300;

        public static void AddMouseLeaveDelayedHandler(UIElement element, RoutedEventHandler handler)
        {
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(DelayMs) };
            timer.Tick += (s, a) =>
            {
                timer.Stop();
                if (!element.IsMouseOver)
                    handler(element, new RoutedEventArgs(UIElement.MouseLeaveEvent, element));
            };

            element.MouseLeave += (s, e) => timer.Start();
            element.MouseEnter += (s, e) => timer.Stop();
        }
    }
}
