/*
 * Declares a bool attached property, false by default, with no change callback, so it only stores
 * a value that bindings, triggers or other code set and read.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public class GroupedSelectable
    {
        public static readonly DependencyProperty IsAllItemsInGroupSelectedProperty =
            DependencyProperty.RegisterAttached("IsAllItemsInGroupSelected", typeof(bool), typeof(GroupedSelectable), new PropertyMetadata(false));

        public static bool GetIsAllItemsInGroupSelected(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsAllItemsInGroupSelectedProperty);
        }

        public static void SetIsAllItemsInGroupSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsAllItemsInGroupSelectedProperty, value);
        }
    }
}
