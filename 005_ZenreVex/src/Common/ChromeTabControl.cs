/*
 * Adds a tab move that reorders the bound item list by removing the item and inserting it again.
 */
using System.Collections;
using System.Windows;
using ObteTia;

namespace ZenreVex.Common
{
    public class ChromeTabControl : MaterialTabControl
    {
        public void MoveTab(int fromIndex, int toIndex)
        {
            if (Items.Count == 0 || fromIndex == toIndex)
                return;

            // Tabs move only when ItemsSource implements IList. toIndex is applied after the
            // removal, so it counts positions in the shortened list.
            var list = ItemsSource as IList;
            if (list != null)
            {
                //ObservableCollection move is buggy just reinserting item does remove/insert
                var targetItem = list[fromIndex];

                list.RemoveAt(fromIndex);
                list.Insert(toIndex, targetItem);
            }
        }
    }
}
