/*
 * Raises events around changes to a UI element collection: ItemAdded after Add, ItemRemoved after
 * Remove and RemoveAt, and PreviewItemRemoved only before RemoveAt.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class ObservableUIElementCollection : UIElementCollection
    {
        public event Action<UIElement> ItemAdded;

        public event Action<UIElement> PreviewItemRemoved;

        public event Action<UIElement> ItemRemoved;

        public ObservableUIElementCollection(UIElement visualParent, FrameworkElement logicalParent) : base(visualParent,
            logicalParent)
        {
        }

        public override int Add(UIElement element)
        {
            var result = base.Add(element);
            ItemAdded?.Invoke(element);
            return result;
        }

        public override void Remove(UIElement element)
        {
            base.Remove(element);
            ItemRemoved?.Invoke(element);
        }

        public override void RemoveAt(int index)
        {
            // The element is read before removal so that both events receive it.
            // PreviewItemRemoved handlers run while the element is still in the collection.
            var itemAtIndex = this[index];
            PreviewItemRemoved?.Invoke(itemAtIndex);
            base.RemoveAt(index);
            ItemRemoved?.Invoke(itemAtIndex);
        }
    }
}
