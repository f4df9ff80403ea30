using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace ZenreVex.Hud.Helpers
{
    /// <summary>
    /// View helpers of the HUD overlays.
    /// </summary>
    public static class HudViewExtensions
    {
        /// <summary>
        /// The element in a border with the given background and corner radius.
        /// </summary>
        public static Border PackIntoBorder(this FrameworkElement el, Brush background, double cornerRadius)
        {
            return new Border
            {
                Background = background,
                CornerRadius = new CornerRadius(cornerRadius),
                Child = el
            };
        }

        public static Border WithPadding(this Border border, double padding)
        {
            border.Padding = new Thickness(padding);
            return border;
        }

        /// <summary>
        /// The element collapses itself the given time after it is loaded.
        /// </summary>
        public static T HideAfterLoaded<T>(this T el, int milliseconds) where T : FrameworkElement
        {
            el.Loaded += delegate
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
                timer.Tick += delegate
                {
                    timer.Stop();
                    el.Visibility = Visibility.Collapsed;
                };
                timer.Start();
            };
            return el;
        }
    }
}
