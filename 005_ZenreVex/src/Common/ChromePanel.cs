/*
 * Arranges its children either as a vertical stack or in horizontal rows that wrap and are
 * balanced to the available width, and lets the user reorder children by dragging one along the
 * panel's orientation. MeasureOverride writes the row count, the visible-child count and the row
 * height into fields that the arrange methods read, so each arrange depends on the measure pass
 * before it. A drag begins in the handler attached to each added child, follows preview mouse
 * moves and ends on button release. While it lasts, the dragged child and the neighbours it passes
 * are offset through Margin and tracked in a list of ChromeSlot records. On release, the parent
 * ItemsControl is asked to move the item and every margin is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;
using ObteTia;

namespace ZenreVex.Common
{
    public class ChromePanel : Panel
    {
        /// <summary>
        /// Orientation selects both the layout (Horizontal wraps into rows, any other value stacks
        /// vertically) and the axis that dragging follows; it defaults to Horizontal.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ChromePanel), new PropertyMetadata(Orientation.Horizontal));
        /// <summary>
        /// One record per child, built when a drag starts; list order and Bounds change as
        /// neighbours swap, while InitialIndex and InitialBounds keep the start state.
        /// </summary>
        private List<ChromeSlot> slotsInfo;
        private FrameworkElement dragInitiator;
        /// <summary>
        /// Panel position where the drag began; DragMove never updates it, so the margin it builds
        /// is the total offset from the start.
        /// </summary>
        private Point lastMousePos;
        /// <summary>
        /// Panel position of the last applied move; DragMove measures each step's delta from it.
        /// </summary>
        private Point dragStartPoint;

        /// <summary>
        /// Guards the drag handlers; StartDrag sets it last and EndDrag clears it before anything
        /// else.
        /// </summary>
        private bool isDragInProgress;
        /// <summary>
        /// Grab point inside the dragged child, so the mouse position minus this gives the child's
        /// leading edge in panel coordinates.
        /// </summary>
        private Point startPos;
        private bool justReleased;

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            // Every newly added visual child becomes a drag source, so StartDrag runs when a drag
            // is initiated on it.
            if (visualAdded != null)
            {
                StartDragEvent.SetEnabled(visualAdded, true);
                StartDragEvent.AddDragInitiatedHandler(visualAdded, StartDrag);
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Preview routing lets the panel see the release before the child handles it.
            base.OnPreviewMouseLeftButtonUp(e);

            if (isDragInProgress)
                EndDrag();
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            // Every move goes to DragMove in panel coordinates, and DragMove ignores it when no
            // drag is active.
            DragMove(e.GetPosition(this));
        }

        private void StartDrag(object sender, RoutedEventArgs rea)
        {
            // A second initiation during a drag is ignored; the sender is taken as the dragged
            // child.
            if (!isDragInProgress)
                StartDrag(Mouse.GetPosition(this), sender as FrameworkElement);
        }

        private void StartDrag(Point mousePositionRelativeToPanel, FrameworkElement dragInitiator1)
        {
            dragInitiator = dragInitiator1;
            // Snapshot of every child's place, taken before any drag offset is applied.
            slotsInfo = GenerateSlotList(dragInitiator);
            // Capture keeps moves and the release routed through this child even when the pointer
            // leaves it.
            dragInitiator.CaptureMouse();
            // The raised z-index draws the dragged child above the siblings it passes over.
            SetZIndex(dragInitiator, 250);
            lastMousePos = mousePositionRelativeToPanel;
            // If the child's left edge sits at 40 and the press is at 55, startPos.X is 15.
            startPos = this.TranslatePoint(lastMousePos, dragInitiator);
            dragStartPoint = mousePositionRelativeToPanel;
            isDragInProgress = true;
        }

        private void EndDrag()
        {
            if (!isDragInProgress)
                return;
            justReleased = true;
            isDragInProgress = false;
            dragInitiator.ReleaseMouseCapture();

            // GenerateSlotList marks the child equal to the dragged element; First throws if no
            // slot was marked.
            ChromeSlot draggedSlot = slotsInfo.First(x => x.IsDragInitiatorSlot);
            
            Thickness initialMarginPerfect = draggedSlot.GetMarginFromInitialBounds();
            // Slides the dragged child from its mouse-driven offset to the margin returned by its
            // slot's GetMarginFromInitialBounds.
            var storyboard = Animate(dragInitiator, initialMarginPerfect);
            storyboard.Completed += (s, e) =>
            {
                // The reorder waits for the animation's Completed event, so the item is not moved
                // in the middle of the slide.
                SetZIndex(dragInitiator, 0);

                // Passes the start index, the index reached by the swaps and the final bounds to
                // MoveItem on the parent ItemsControl.
                ParentItemsControl.MoveItem(draggedSlot.InitialIndex, draggedSlot.CurrentIndex, draggedSlot.Bounds);

                // Margins served only as temporary offsets for the drag and the swap animations,
                // so every child's margin is reset to zero.
                foreach (FrameworkElement item in Children)
                    item.Margin = new Thickness();
                
                justReleased = false;
            };
        }

        private void DragMove(Point mousePos)
        {
            if (!isDragInProgress)
                return;

            // If the button is already up, the drag is ended here as well.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
                EndDrag();

            // Delta since the last applied move, not since the drag began.
            var xDelta = mousePos.X - dragStartPoint.X;
            var yDelta = mousePos.Y - dragStartPoint.Y;

            // Current bounds of the dragged child, including the offset set by the previous move.
            Rect availSpace = GetSlotInfo(dragInitiator);
            Thickness translate = new Thickness();
            if (Orientation == Orientation.Horizontal)
            {
                // The left margin is the total shift from lastMousePos and the right margin is its
                // negative, so the child moves without changing width; a start at 100 with the
                // mouse at 130 gives (30, 0, -30, 0).
                translate = new Thickness(mousePos.X - lastMousePos.X, 0, lastMousePos.X - mousePos.X, 0);
                // mousePos.X - startPos.X is where the child's left edge would be, so the drag
                // stops at the panel's left edge. These early returns leave dragStartPoint alone,
                // so the next delta counts from the last accepted point.
                if (mousePos.X - startPos.X <= 0)
                    return;
                // The same limit for the right edge against the panel width.
                if (mousePos.X + dragInitiator.ActualWidth - startPos.X >= ActualWidth)
                    return;

                Point slotRight = availSpace.TopRight;
                double right = slotRight.X;
                double left = availSpace.X;

                // ToList copies the slots, because MoveLeft and MoveRight reorder slotsInfo inside
                // this loop.
                foreach (ChromeSlot slot in slotsInfo.Where(x => !x.IsDragInitiatorSlot).ToList())
                {
                    if (xDelta > 0)
                    {
                        // Moving right, a slot is passed when the dragged child's right edge
                        // crosses its centre in this step: right edge 100, centre 150 and step 60
                        // give 100 < 150 <= 160, so that slot shifts one place left.
                        if(right < slot.BoundsCenter.X && slot.BoundsCenter.X <= right + xDelta)
                            MoveLeft(slot);
                        continue;
                    }
                    // Moving left, the left edge crossing a slot's centre sends that slot one
                    // place right; when xDelta is 0 the range is empty and nothing moves.
                    if (left + xDelta <= slot.BoundsCenter.X && slot.BoundsCenter.X < left)
                    {
                        MoveRight(slot);
                        continue;
                    }
                }
            }
            else if(Orientation == Orientation.Vertical)
            {
                // The vertical drag mirrors the horizontal one on Y: the margin comes from the
                // total shift, the edges are limited by the panel height, and a centre crossed by
                // the bottom or top edge swaps that slot.
                translate = new Thickness(0, mousePos.Y - lastMousePos.Y, 0, lastMousePos.Y - mousePos.Y);

                if (mousePos.Y - startPos.Y <= 0)
                    return;

                if (mousePos.Y + dragInitiator.ActualHeight - startPos.Y >= ActualHeight)
                    return;

                double top = availSpace.Y;
                double bottom = availSpace.BottomRight.Y;

                foreach (ChromeSlot slot in slotsInfo.Where(x => !x.IsDragInitiatorSlot).ToList())
                {
                    if (yDelta > 0)
                    {
                        if (bottom < slot.BoundsCenter.Y && slot.BoundsCenter.Y <= bottom + yDelta)
                        {
                            MoveUp(slot);
                        }
                        continue;
                    }
                    if (top + yDelta <= slot.BoundsCenter.Y && slot.BoundsCenter.Y < top)
                    {
                        MoveDown(slot);
                    }
                }
            }

            // Reached only when the child stays within the panel's edges.
            dragInitiator.Margin = translate;
            dragStartPoint = mousePos;
        }

        private List<ChromeSlot> GenerateSlotList(FrameworkElement dragedItem)
        {
            // Every child, collapsed ones included, gets a slot whose InitialIndex and
            // CurrentIndex equal its position in Children; the foreach casts each child, so all
            // children must be FrameworkElements.
            var slotsInfo = new List<ChromeSlot>();
            int i = 0;
            foreach (FrameworkElement child in Children)
            {
                slotsInfo.Add(new ChromeSlot
                {
                    InitialIndex = i,
                    CurrentIndex = i,
                    Bounds = GetSlotInfo(child),
                    InitialBounds = GetSlotInfo(child),
                    IsDragInitiatorSlot = Equals(child, dragedItem),
                    Item = child
                });
                i++;
            }
            return slotsInfo;
        }

        /// <summary>
        /// Moves the slot one position to the right, swapping it with the next slot.
        /// </summary>
        /// <param name="slot">The slot to move</param>
        private void MoveRight(ChromeSlot slot)
        {
            // The slot must not be last in slotsInfo, because its neighbour is read at oldIndex +
            // 1.
            int oldIndex = slotsInfo.IndexOf(slot);
            slot.CurrentIndex++;
            ChromeSlot item = slotsInfo[oldIndex + 1];
            item.CurrentIndex--;
            slotsInfo.Remove(slot);
            slotsInfo.Insert(oldIndex + 1, slot);
            // The two trade places along X: a slot at 0 (width 80) and a neighbour at 80 (width
            // 120) become neighbour at 0 and slot at 120.
            var x = slot.Bounds.X;
            item.Bounds = new Rect(x, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);
            slot.Bounds = new Rect(x + item.Bounds.Width, slot.Bounds.Y, slot.Bounds.Width, slot.Bounds.Height);
            // Only this slot's element is animated; the neighbour gets new Bounds but no animation
            // here.
            Animate(slot.Item, slot.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Moves the slot one position to the left, swapping it with the previous slot.
        /// </summary>
        /// <param name="slot">The slot to move</param>
        private void MoveLeft(ChromeSlot slot)
        {
            // The slot must not be first in slotsInfo, because its neighbour is read at oldIndex -
            // 1.
            slot.CurrentIndex--;
            var oldIndex = slotsInfo.IndexOf(slot);
            ChromeSlot item = slotsInfo[oldIndex - 1];
            item.CurrentIndex++;
            slotsInfo.Remove(slot);
            slotsInfo.Insert(oldIndex - 1, slot);
            // A neighbour at 0 (width 120) and a slot at 120 (width 80) end as slot at 0 and
            // neighbour at 80.
            var x = item.Bounds.X;
            item.Bounds = new Rect(x + slot.Bounds.Width, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);
            slot.Bounds = new Rect(x, slot.Bounds.Y, slot.Bounds.Width, slot.Bounds.Height);
            Animate(slot.Item, slot.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Moves the slot one position up, swapping it with the previous slot.
        /// </summary>
        /// <param name="slot">The slot to move</param>
        private void MoveUp(ChromeSlot slot)
        {
            slot.CurrentIndex--;
            var oldIndex = slotsInfo.IndexOf(slot);
            ChromeSlot item = slotsInfo[oldIndex - 1];
            item.CurrentIndex++;
            slotsInfo.Remove(slot);
            slotsInfo.Insert(oldIndex - 1, slot);
            // The same swap as MoveLeft, on Y with heights; the slot must not be first.
            var y = item.Bounds.Y;
            item.Bounds = new Rect(item.Bounds.X, y + slot.Bounds.Height, item.Bounds.Width, item.Bounds.Height);
            slot.Bounds = new Rect(slot.Bounds.X, y, slot.Bounds.Width, slot.Bounds.Height);
            Animate(slot.Item, slot.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Moves the slot one position down, swapping it with the next slot.
        /// </summary>
        /// <param name="slot">The slot to move</param>
        private void MoveDown(ChromeSlot slot)
        {
            slot.CurrentIndex++;
            var oldIndex = slotsInfo.IndexOf(slot);
            ChromeSlot item = slotsInfo[oldIndex + 1];
            item.CurrentIndex--;
            slotsInfo.Remove(slot);
            slotsInfo.Insert(oldIndex + 1, slot);
            // The same swap as MoveRight, on Y with heights; the slot must not be last.
            var y = slot.Bounds.Y;
            item.Bounds = new Rect(item.Bounds.X, y, item.Bounds.Width, item.Bounds.Height);
            slot.Bounds = new Rect(slot.Bounds.X, y + item.Bounds.Height, slot.Bounds.Width, slot.Bounds.Height);
            Animate(slot.Item, slot.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Finds the child element that was clicked
        /// </summary>
        private FrameworkElement GetClickedElement(MouseButtonEventArgs e)
        {
            DependencyObject dep = e.OriginalSource as DependencyObject;

            // iteratively traverse the visual tree
            while ((dep != null) && !(Children.Contains(dep as UIElement)))
            {
                // The climb stops at a direct child of the panel; the result is null when the root
                // is reached first or when that child is not a FrameworkElement.
                dep = VisualTreeHelper.GetParent(dep);
            }
            return dep as FrameworkElement;
        }
        private Rect GetSlotInfo(FrameworkElement item)
        {
            Rect initialSlot = LayoutInformation.GetLayoutSlot(item);
            // The last arranged slot is shifted by the left and top margin, so during a drag it
            // reflects where the child is drawn; its size stays the slot's own.
            return new Rect(initialSlot.Left + item.Margin.Left, initialSlot.Top + item.Margin.Top, initialSlot.Width, initialSlot.Height);
        }

        /// <summary>
        /// Animates the margin of the item to the new value and sets it once the animation ends
        /// </summary>
        private AnimationTimeline Animate(FrameworkElement item, Thickness newMargin)
        {
            // FillBehavior.Stop drops the animated value at the end, so the callback passed to
            // item.Animate also writes the target into Margin to keep it.
            ThicknessAnimation animation = new ThicknessAnimation
            {
                To = newMargin,
                Duration = TimeSpan.FromMilliseconds(250),
                FillBehavior = FillBehavior.Stop,
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseInOut
                }
            };
            item.Animate(MarginProperty, animation, () => item.Margin = newMargin);
            // Returned so that EndDrag can hook its Completed event.
            return animation;
        }

        protected virtual ItemsControl ParentItemsControl
        {
            get
            {
                // The walk starts at this panel itself and gives null when no ItemsControl
                // encloses it.
                DependencyObject parent = this;
                while (parent != null)
                {
                    if (parent is ItemsControl)
                        break;
                    parent = VisualTreeHelper.GetParent(parent);
                }

                return parent as ItemsControl;
            }
        }

        /// <summary>
        /// MeasureOverride fills these fields and the arrange pass reads them: rows is the number
        /// of wrapped rows, cols the number of visible children in either orientation, and
        /// maxRowHeight the tallest margin-less child height, used as every row's height.
        /// </summary>
        private int rows = 1;
        private int cols = 0;
        private double maxRowHeight = 0;

        protected override Size MeasureOverride(Size constraint)
        {
            var size = new Size();

            // Reset on each pass so that arrange never sees counts from an earlier measure.
            rows = 1;
            cols = 0;
            maxRowHeight = 0;

            if (Orientation == Orientation.Horizontal)
            {
                int nColActive = 0;
                double rowWidth = 0;
                double maxRowWidth = 0;

                foreach (UIElement child in InternalChildren)
                {
                    if (child.Visibility == Visibility.Collapsed)
                    {
                        continue;
                    }

                    cols++;
                    // Each child is measured against the whole constraint, not against the space
                    // left in its row.
                    child.Measure(constraint);
                    Size desiredSize = GetDesiredMarginalSize(child);

                    if (maxRowHeight < desiredSize.Height)
                        maxRowHeight = desiredSize.Height;

                    // A new row starts only when the current row already holds an item, so a child
                    // wider than the constraint still gets a row of its own; widths 100, 100 and
                    // 100 in a width of 250 give rows of 200 and 100.
                    if (rowWidth + desiredSize.Width > constraint.Width && nColActive > 0)
                    {
                        if (maxRowWidth < rowWidth)
                            maxRowWidth = rowWidth;
                        rowWidth = desiredSize.Width;

                        nColActive = 1;
                        rows++;
                    }
                    else
                    {
                        rowWidth += desiredSize.Width;
                        ++nColActive;
                    }
                }

                if (maxRowWidth < rowWidth)
                    maxRowWidth = rowWidth;

                // All rows share maxRowHeight; the width is the widest row capped by the
                // constraint, so the example is 200 wide and two rows high.
                size.Height = maxRowHeight * rows;
                size.Width = (double.IsInfinity(size.Width) || double.IsNaN(size.Width) || maxRowWidth < constraint.Width) ? maxRowWidth : constraint.Width;
            }
            else if (Orientation == Orientation.Vertical)
            {
                // Vertical: the widest child sets the width and the heights add up; rows stays 1
                // and maxRowHeight stays 0.
                foreach (UIElement child in InternalChildren)
                {
                    if (child.Visibility == Visibility.Collapsed)
                    {
                        continue;
                    }

                    cols++;
                    child.Measure(constraint);
                    Size desiredSize = GetDesiredMarginalSize(child);

                    if (size.Width < desiredSize.Width)
                        size.Width = desiredSize.Width;

                    size.Height += desiredSize.Height;
                }
            }

            return size;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Any orientation other than Horizontal uses the vertical stack; the full arranged
            // size is returned.
            if (Orientation != Orientation.Horizontal)
                ArrangeVertical(arrangeSize);
            else
                ArrangeHorizontally(arrangeSize);
            return arrangeSize;
        }

        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            // Null turns off layout clipping, so children shifted by drag margins or animations
            // are not cut off at the panel's bounds.
            return null;
        }

        private Size GetDesiredMarginalSize(UIElement child)
        {
            var margin = (Thickness)child.GetValue(MarginProperty);
            var desiredSize = new Size();
            // DesiredSize includes the margin, so subtracting it keeps drag offsets from changing
            // sizes; negative results are clamped to 0.
            desiredSize.Height = Math.Max(0.0, child.DesiredSize.Height - margin.Top - margin.Bottom);
            desiredSize.Width = Math.Max(0.0, child.DesiredSize.Width - margin.Left - margin.Right);
            return desiredSize;
        }

        private double[] GetMaxWidthsInEachColumn()
        {
            // One entry per visible child, in order, holding its margin-less width; the array is
            // sized from cols of the last measure, so the set of visible children must not have
            // changed since then.
            double[] columns = new double[cols];
            int index = 0;

            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility == Visibility.Collapsed)
                    continue;

                var childSize = GetDesiredMarginalSize(child);
                columns[index] = childSize.Width;
                index++;
            }

            return columns;
        }
        private void ArrangeHorizontally(Size arrangeSize)
        {
            // Wrapped rows take the balancing path; with a single row each item keeps its own
            // width and none is stretched.
            var horizontalLayout = rows > 1;
            var lastRowOneItemColumn = 0;

            // indices of the items that end each row
            int[] rowEnds = new int[0];

            // if rows==1 we can keep each item as is
            Vector oneRowXY = new Vector();

            double[] maxColumnWidths = GetMaxWidthsInEachColumn();

            if (horizontalLayout)
            {
                // _autoLayout_ also widens maxColumnWidths in place, so the widths used below are
                // the balanced ones.
                rowEnds = _autoLayout_(arrangeSize.Width, maxColumnWidths); // for flexi layout
                lastRowOneItemColumn = _lastRowOnlyOneItemAtColumnN_(rowEnds);

                // Rows are rotated so that the returned row ends at the bottom: with three rows
                // and that row at index 1, Y starts at one row height, so row 0 is drawn at h, row
                // 1 at 2h and row 2 wraps to 0.
                oneRowXY.Y = (rows - 1 - lastRowOneItemColumn) * maxRowHeight;
            }

            int colIndex = 0, rowIndex = 0;
            double currX = 0, currY = oneRowXY.Y;

            foreach (UIElement child in InternalChildren)
            {
                var lastInRow = false;

                if (child.Visibility == Visibility.Collapsed)
                    continue;

                if (horizontalLayout)
                {
                    // Row ends come from rowEnds, and the last visible child closes the final row.
                    if ((rowIndex < rowEnds.Length) && (rowEnds[rowIndex] == colIndex))
                        lastInRow = true;
                    else if ((cols - 1) == colIndex)
                        lastInRow = true;
                }

                Size currSize = new Size(maxColumnWidths[colIndex], maxRowHeight);
                // The last item in a row is stretched across the width left in that row.
                if (lastInRow)
                    currSize.Width = arrangeSize.Width - currX;

                child.Arrange(new Rect(currX, currY, currSize.Width, currSize.Height));

                currX += currSize.Width;

                if (lastInRow)
                {
                    // After the rotated row, placement wraps back to the top for the rows that
                    // follow it.
                    if ((rowIndex == lastRowOneItemColumn) && (Orientation == Orientation.Horizontal))
                        currY = 0;
                    else
                        currY += maxRowHeight;
                    
                    currX = 0;

                    ++rowIndex;
                }

                ++colIndex; // for next
            }
        }


        private void ArrangeVertical(Size arrangeSize)
        {
            // Visible children are stacked top to bottom at the full width and at their
            // margin-less heights.
            double currY = 0;

            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility == Visibility.Collapsed) continue;

                Size desiredSize = GetDesiredMarginalSize(child);
                child.Arrange(new Rect(0, currY, arrangeSize.Width, desiredSize.Height));
                currY += desiredSize.Height;
            }
        }

        private int _lastRowOnlyOneItemAtColumnN_(int[] rowEnds)
        {
            // Gives the row of the first visible selected child, or the last row in horizontal
            // orientation when there are no breaks or nothing is selected. With rowEnds {2, 4} and
            // the fourth visible child selected, the row counter reaches 1 after the third child,
            // so 1 is returned.
            if (rowEnds.Length == 0)
                return (Orientation == Orientation.Horizontal) ? (rows - 1) : (0);

            int colN = 0, cnt = 0;

            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility == Visibility.Collapsed)
                    continue;

                // IsSelected is read as an attached value, so the check works on any child and is
                // false where the value is unset.
                if ((bool)child.GetValue(Selector.IsSelectedProperty))
                    return colN;

                if (colN < rowEnds.Length && rowEnds[colN] == cnt)
                    ++colN;
                cnt++;
            }

            return (Orientation == Orientation.Horizontal) ? (rows - 1) : colN;
        }

        // Splits the items into rows that fit the available width, then moves items
        // down to the following rows while that reduces the largest free space per item.
        // The item widths are widened to fill their rows; returns the index of the last item of each row but the last.
        private int[] _autoLayout_(double desiredWidthPerRow, double[] itemWidths)
        {
            double bestPriority = 0;
            // The arrays are sized from the rows counted by MeasureOverride; colsPerRow is the
            // number of row breaks, rows - 1.
            int num = itemWidths.Length, colsPerRow = rows - 1;
            double rowWidth = 0;
            int rowCount = 0;
            int[] col = new int[colsPerRow], bestCol = new int[colsPerRow];
            int[] rowItemCounts = new int[rows];
            double[] rowWidths = new double[rows];
            double[] colPriorities = new double[rows], bestPriorities = new double[rows];
            int row = 0;

            for (int index = 0; index < num; index++)
            {
                // This is the same greedy split as in MeasureOverride; for each closed row it
                // stores the width, the item count, the break index in col and a priority, which
                // is the free width per item clamped at 0.
                if (rowWidth + itemWidths[index] > desiredWidthPerRow && rowCount > 0)
                {
                    rowWidths[row] = rowWidth;
                    rowItemCounts[row] = rowCount;
                    double priority = Math.Max(0.0, (desiredWidthPerRow - rowWidth) / rowCount);
                    colPriorities[row] = priority;
                    col[row] = index - 1;
                    if (bestPriority < priority)
                        bestPriority = priority;

                    row++;
                    rowWidth = itemWidths[index];
                    rowCount = 1;
                }
                else
                {
                    rowWidth += itemWidths[index];
                    // Zero-width items add nothing to the count, so they do not dilute the free
                    // width per item.
                    if (itemWidths[index] != 0)
                        rowCount++;
                }
            }

            if (row == 0)
                return new int[0];

            rowWidths[row] = rowWidth;
            rowItemCounts[row] = rowCount;
            double lastPriority = (desiredWidthPerRow - rowWidth) / rowCount;
            colPriorities[row] = lastPriority;
            if (bestPriority < lastPriority)
                bestPriority = lastPriority;
            // The greedy split is the first candidate for the best layout.
            col.CopyTo(bestCol, 0);
            colPriorities.CopyTo(bestPriorities, 0);

            while (true)
            {
                int topPriorityColRow = 0;
                double maxPriority = 0;

                // Picks the row with the most free width per item, the earliest one on ties; if
                // that is row 0, or no row has free width, nothing can be pulled down and the
                // search ends.
                for (int i = 0; i < rows; i++)
                {
                    if (maxPriority < colPriorities[i])
                    {
                        maxPriority = colPriorities[i];
                        topPriorityColRow = i;
                    }
                }

                if (topPriorityColRow == 0)
                    break;

                int prevRow = topPriorityColRow - 1;
                // The last item of the row above is pulled down only if this row can still hold
                // it; otherwise the search ends.
                double shiftWidth = itemWidths[col[prevRow]];

                rowWidths[topPriorityColRow] += shiftWidth;
                if (!(rowWidths[topPriorityColRow] <= desiredWidthPerRow))
                    break;

                // move the last item of the previous row down to this row
                col[prevRow]--;
                rowItemCounts[topPriorityColRow]++;
                rowWidths[prevRow] -= shiftWidth;
                rowItemCounts[prevRow]--;
                colPriorities[prevRow] = (desiredWidthPerRow - rowWidths[prevRow]) / rowItemCounts[prevRow];
                colPriorities[topPriorityColRow] = (desiredWidthPerRow - rowWidths[topPriorityColRow]) / rowItemCounts[topPriorityColRow];

                // Every step continues from the current state, but a state is recorded only when
                // its largest per-item free width beats the best found so far.
                double curMaxPriority = 0;
                for (int index = 0; index < rows; index++)
                {
                    if (curMaxPriority < colPriorities[index])
                        curMaxPriority = colPriorities[index];
                }

                if (curMaxPriority < bestPriority)
                {
                    bestPriority = curMaxPriority;
                    col.CopyTo(bestCol, 0);
                    colPriorities.CopyTo(bestPriorities, 0);
                }
            }

            // Example: width 300 and items 100, 100, 100, 50. The greedy split gives rows of 300
            // and 50 (priorities 0 and 250). One pull gives 200 and 150 (50 and 75), which is
            // recorded. A second pull gives 100 and 250 (200 and about 17), which is not better,
            // and then row 0 leads and the search stops.
            int pos = 0;
            // spread the free space of each row over its items
            for (int index = 0; index < num; index++)
            {
                // Each item gains its row's free width per item, and pos moves on after a row's
                // break index; in the example the widths become 150, 150, 175 and 125, which fills
                // both rows to 300.
                itemWidths[index] += bestPriorities[pos];
                if (pos < colsPerRow && bestCol[pos] == index) pos++;
            }

            // Holds only the first rows - 1 row ends, because the last row ends at the final item.
            return bestCol;
        }
    }
}
