using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ObteTia
{
    public static class ItemsControlExentensions
    {
        /// <summary>
        /// True while MoveItem reorders the items, so containers made again for moved items are
        /// not taken for newly added ones.
        /// </summary>
        public static readonly DependencyProperty IsMovingItemProperty = DependencyProperty.RegisterAttached("IsMovingItem", typeof(bool), typeof(ItemsControlExentensions), new PropertyMetadata(false));

        public static bool GetIsMovingItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMovingItemProperty);
        }

        public static void SetIsMovingItem(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMovingItemProperty, value);
        }

        /// <summary>
        /// Moves the item at fromIndex to toIndex (counted after the removal) in the bound list, or
        /// in Items when no ItemsSource is set, keeping the selection. When the moved item is the
        /// selected one, the selection marker goes to finalSlotBounds, the slot the item was
        /// dropped into.
        /// </summary>
        public static void MoveItem(this ItemsControl itemsControl, int fromIndex, int toIndex, Rect finalSlotBounds)
        {
            if (fromIndex == toIndex)
                return;

            IList list = itemsControl.ItemsSource != null ? itemsControl.ItemsSource as IList : itemsControl.Items;
            if (list == null)
                return;

            var selector = itemsControl as Selector;
            var selectedItem = selector?.SelectedItem;
            var item = list[fromIndex];

            SetIsMovingItem(itemsControl, true);
            try
            {
                list.RemoveAt(fromIndex);
                list.Insert(toIndex, item);

                if (selector != null && selectedItem != null)
                    selector.SelectedItem = selectedItem;
            }
            finally
            {
                SetIsMovingItem(itemsControl, false);
            }

            if (Equals(item, selectedItem) && itemsControl is IMaterialItemsControl materialItemsControl)
                materialItemsControl.AnimateSelectionMarker(finalSlotBounds);
        }
    }
}
