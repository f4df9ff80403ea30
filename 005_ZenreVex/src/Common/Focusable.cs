/*
 * Lets elements opt in, through attached properties, to click-driven focus that is exclusive
 * within a named group. Enabling an element hooks its PreviewMouseDown. A click unfocuses the
 * element the static group table records for that group and focuses the clicked one. Focus and
 * Unfocus both write IsFocused, and its change callback calls them again, so the table follows
 * focus whether it changes by click or by setting IsFocused from code or a binding.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class Focusable
    {
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(Focusable), new PropertyMetadata(false, OnFocusableEnabledChanged));

        public static readonly DependencyProperty FocusGroupProperty =
            DependencyProperty.RegisterAttached("FocusGroup", typeof(string), typeof(Focusable), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(Focusable), new PropertyMetadata(false, OnIsFocusedChanged));

        /// <summary>
        /// Maps each group name to its one focused element. The map is static, so groups are shared
        /// by every window in the process, and elements that never set FocusGroup all share the
        /// default group.
        /// </summary>
        private static readonly Dictionary<string, FrameworkElement> FocusGroups = new Dictionary<string, FrameworkElement>();

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool) obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static string GetFocusGroup(DependencyObject obj)
        {
            return (string) obj.GetValue(FocusGroupProperty);
        }

        public static void SetFocusGroup(DependencyObject obj, string value)
        {
            obj.SetValue(FocusGroupProperty, value);
        }

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        //focusable enabled/ disabled
        private static void OnFocusableEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var el = (FrameworkElement) d;

            // Only a change to true subscribes the handler; a change back to false leaves it
            // attached.
            if ((bool) e.NewValue)
            {
                el.PreviewMouseDown += OnFocusablePreviewMouseDown;
            }
        }

        //is focused
        private static void OnIsFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as FrameworkElement;

            if ((bool)e.NewValue)
            {
                Focus(item);
            }
            else
            {
                Unfocus(item);
            }
        }

        private static void OnFocusablePreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var focusable = sender as FrameworkElement;

            var group = GetFocusGroup(focusable);
            var focus = FocusGroups.GetValue(group);
            // Clicking the element already recorded for the group changes nothing, so its
            // IsFocused is not toggled.
            if (Equals(focus, focusable)) return;
            if (!Equals(focus, focusable) && focus != null) Unfocus(focus);

            Focus(focusable);
        }

        private static void Focus(FrameworkElement element)
        {
            var group = GetFocusGroup(element);
            // Setting IsFocused re-enters OnIsFocusedChanged, which calls Focus again; the inner
            // SetIsFocused sees no change, so the recursion stops after one level.
            SetIsFocused(element, true);
            FocusGroups.AddOrSet(group, element);
        }

        private static void Unfocus(FrameworkElement element)
        {
            var group = GetFocusGroup(element);
            SetIsFocused(element, false);
            // Removes the group's entry whatever element it records, so unfocusing any member
            // leaves the group with no recorded focus.
            FocusGroups.RemoveIfExists(group);
        }
    }
}
