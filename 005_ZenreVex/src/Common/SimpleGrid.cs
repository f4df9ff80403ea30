/*
 * Layers every child over the same area: each child is arranged into the full final size, and the
 * panel asks for the largest width and the largest height among its children, taken separately.
 * With no children it asks for zero size.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class SimpleGrid : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            var result = new Size();

            // Each child gets the whole available size, since all children share one area.
            foreach (UIElement element in InternalChildren)
            {
                element.Measure(availableSize);
                var desiredSize = element.DesiredSize;
                result.Width = Math.Max(desiredSize.Width, result.Width);
                result.Height = Math.Max(desiredSize.Height, result.Height);
            }

            return result;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement element in InternalChildren)
            {
                element.Arrange(new Rect(finalSize));
            }

            return finalSize;
        }
    }
}
