/*
 * A grid that stacks its children row by row instead of sizing them to its column widths and row
 * heights. Each row is as tall as its tallest child, and the row's children sit side by side at
 * their desired widths. MeasureOverride sorts children into per-cell lists in the cells field, and
 * ArrangeOverride reads those lists. Arranging therefore relies on a measure pass that used the
 * same row and column counts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
    public class StackingGrid : Grid
    {
        private List<UIElement>[][] cells;
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size MeasureOverride(Size constraint)
        {
            Size result = default(Size);
            cells = new List<UIElement>[RowDefinitions.Count][];
            for (int j = 0; j < RowDefinitions.Count; j++)
            {
                cells[j] = new List<UIElement>[ColumnDefinitions.Count];
            }
            Size infinity = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (UIElement child in base.Children)
            {
                // Measuring with unlimited space makes DesiredSize the child's natural size,
                // independent of the grid's constraint.
                child.Measure(infinity);
                int num = GetRow(child);
                int num2 = GetColumn(child);
                // With no rows or no columns, no child lands in a cell, so the measured size stays
                // 0 by 0.
                if (RowDefinitions.Count == 0 || ColumnDefinitions.Count == 0)
                {
                    continue;
                }
                // Out-of-range indices are clamped to the last row or column: Grid.Row 5 with 3
                // rows goes to row 2.
                if (num >= RowDefinitions.Count)
                {
                    num = RowDefinitions.Count - 1;
                }
                if (num2 >= ColumnDefinitions.Count)
                {
                    num2 = ColumnDefinitions.Count - 1;
                }
                List<UIElement> list = cells[num][num2];
                if (list != null)
                {
                    list.Add(child);
                    continue;
                }
                cells[num][num2] = new List<UIElement>
                {
                    child
                };
            }
            for (int num4 = 0; num4 < RowDefinitions.Count; num4++)
            {
                Size size = default(Size);
                for (int k = 0; k < ColumnDefinitions.Count; k++)
                {
                    List<UIElement> list3 = cells[num4][k];
                    if (list3 != null)
                    {
                        // Cell widths add up across a row while heights take the maximum: cells
                        // whose widest children are 40 and 60 and whose tallest are 20 and 30 give
                        // a 100 by 30 row. The grid is as wide as its widest row and as tall as
                        // all rows together.
                        size.Width += list3.MaxOrDefault((UIElement x) => x.DesiredSize.Width);
                        size.Height = Math.Max(size.Height, list3.MaxOrDefault((UIElement x) => x.DesiredSize.Height));
                    }
                }
                result.Width = Math.Max(result.Width, size.Width);
                result.Height += size.Height;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            double num = 0.0;
            double width = 0.0;
            for (int i = 0; i < RowDefinitions.Count; i++)
            {
                IEnumerable<UIElement> enumerable = cells[i].NotNull().SelectMany((List<UIElement> x) => x).NotNull();
                Size size = default(Size);
                size.Width = 0.0;
                size.Height = enumerable.MaxOrDefault((UIElement x) => x.DesiredSize.Height);
                Size size2 = size;
                // A row whose tallest child has zero height takes no vertical space, and its
                // children are not arranged.
                if (size2.Height > 0.0)
                {
                    foreach (UIElement item in enumerable)
                    {
                        // Each child gets the full row height but only its own desired width,
                        // starting where the previous child in the row ended.
                        Rect finalRect = new Rect(size2.Width, num, item.DesiredSize.Width, size2.Height);
                        item.Arrange(finalRect);
                        size2.Width += item.DesiredSize.Width;
                    }
                    num += size2.Height;
                    width = Math.Max(width, size2.Width);
                }
            }
            return new Size(width, num);
        }
    }
}
