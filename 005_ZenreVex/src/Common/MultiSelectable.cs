/*
 * Lets clicked elements be selected within named groups: a plain left click leaves only the
 * clicked element selected in its group, and Ctrl+click toggles that element while keeping the
 * rest. The static selectedByGroup map holds, per group name, the elements this code has marked
 * selected. Select, Deselect and ClearGroup keep each element's IsSelected flag and that list in
 * step.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class MultiSelectable
    {
        /// <summary>
        /// Holds one list per group name for every element using this behavior; a cleared group
        /// keeps its now empty list.
        /// </summary>
        private static readonly Dictionary<string, List<FrameworkElement>> selectedByGroup = new Dictionary<string, List<FrameworkElement>>();

        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled",
            typeof(bool),
            typeof(MultiSelectable),
            new PropertyMetadata(false, OnEnabledChanged));

        public static bool GetEnabled(DependencyObject obj) => (bool)obj.GetValue(EnabledProperty);
        public static void SetEnabled(DependencyObject obj, bool value) => obj.SetValue(EnabledProperty, value);

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.RegisterAttached(
            "IsSelected",
            typeof(bool),
            typeof(MultiSelectable),
            new PropertyMetadata(false));

        public static bool GetIsSelected(DependencyObject obj) => (bool)obj.GetValue(IsSelectedProperty);
        public static void SetIsSelected(DependencyObject obj, bool value) => obj.SetValue(IsSelectedProperty, value);

        /// <summary>
        /// Elements with no Group set all share the empty-string group.
        /// </summary>
        public static readonly DependencyProperty GroupProperty = DependencyProperty.RegisterAttached(
            "Group",
            typeof(string),
            typeof(MultiSelectable),
            new PropertyMetadata(string.Empty));

        public static string GetGroup(DependencyObject obj) => (string)obj.GetValue(GroupProperty);
        public static void SetGroup(DependencyObject obj, string value) => obj.SetValue(GroupProperty, value);

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            // Only turning the behavior on subscribes. The preview event runs before child
            // controls see the click and is not marked handled, so the click still reaches the
            // element.
            if ((bool)e.NewValue)
                element.PreviewMouseLeftButtonDown += Element_PreviewMouseLeftButtonDown;
        }

        private static void Element_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var element = sender as FrameworkElement;

            // Exact equality means Ctrl held together with Shift or Alt counts as a plain click.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (GetIsSelected(element))
                    Deselect(element);
                else
                    Select(element);
            }
            else
            {
                // Example: with x and y selected in group A, a plain click on z unselects x and y,
                // empties the list, and then leaves only z selected.
                ClearGroup(GetGroup(element));
                Select(element);
            }
        }

        private static void Select(FrameworkElement element)
        {
            SetIsSelected(element, true);
            selectedByGroup.AddOrAddToList(GetGroup(element), element);
        }

        private static void Deselect(FrameworkElement element)
        {
            SetIsSelected(element, false);
            var group = GetGroup(element);
            var selected = selectedByGroup.GetValue(group);
            if (selected != null && selected.Contains(element))
                selected.Remove(element);
        }

        private static void ClearGroup(string group)
        {
            var selected = selectedByGroup.GetValue(group);
            if (selected == null)
                return;

            selected.ForEach(x => SetIsSelected(x, false));
            selected.Clear();
        }
    }
}
