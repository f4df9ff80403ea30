using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace ObteTia
{
    internal static class UIElementExtensions
    {
        /// <summary>
        /// Animates the element's opacity from one value to another over the given time.
        /// </summary>
        public static void AnimateOpacity(this UIElement element, int durationMs, double from, double to, IEasingFunction easingFunction, FillBehavior fillBehavior)
        {
            var animation = new DoubleAnimation(from, to, TimeSpan.FromMilliseconds(durationMs), fillBehavior)
            {
                EasingFunction = easingFunction
            };
            element.BeginAnimation(UIElement.OpacityProperty, animation);
        }
    }
}
