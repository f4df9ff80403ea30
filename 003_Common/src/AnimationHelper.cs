/*
 * Provides two WPF attached properties and an extension method: a Guid tag that WithSessionId
 * stamps onto animation timelines, and a flag that starts an opacity animation whenever the
 * element loads. Each property has static Get and Set accessors that read and write the attached
 * value.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;

namespace Common
{
    public static class AnimationHelper
    {
        public static readonly DependencyProperty GuidProperty =
            DependencyProperty.RegisterAttached("Guid", typeof (Guid), typeof (AnimationHelper), new PropertyMetadata(Guid.Empty));

        public static readonly DependencyProperty AnimateOpacityOnLoadedProperty =
            DependencyProperty.RegisterAttached("AnimateOpacityOnLoaded", typeof (bool), typeof (AnimationHelper),
                new PropertyMetadata(false, (a, b) =>
                {
                    // Only a change to true acts. The handler then stays attached, so the
                    // animation runs again on every later Loaded, and setting the flag back to
                    // false does not detach it.
                    if ((bool) b.NewValue)
                    {
                        var el = a as FrameworkElement;
                        el.Loaded += (s, e1) => el.AnimateOpacity(1, 150, null, FillBehavior.HoldEnd, null, 0);
                    }
                }));

        public static Guid GetGuid(DependencyObject obj)
        {
            return (Guid) obj.GetValue(GuidProperty);
        }

        public static void SetGuid(DependencyObject obj, Guid value)
        {
            obj.SetValue(GuidProperty, value);
        }

        /// <summary>
        /// Returns the same timeline it stamped, so the call can be chained inside an animation
        /// expression.
        /// </summary>
        public static T WithSessionId<T>(this T anim, Guid sessionId) where T : AnimationTimeline
        {
            AnimationHelper.SetGuid(anim, sessionId);
            return anim;
        }

        public static bool GetAnimateOpacityOnLoaded(DependencyObject obj)
        {
            return (bool) obj.GetValue(AnimateOpacityOnLoadedProperty);
        }

        public static void SetAnimateOpacityOnLoaded(DependencyObject obj, bool value)
        {
            obj.SetValue(AnimateOpacityOnLoadedProperty, value);
        }
    }
}
