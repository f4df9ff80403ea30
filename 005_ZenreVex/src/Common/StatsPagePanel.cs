/*
 * Lays out children by measuring each at unlimited size, then pushing overlapping ones apart until
 * no pair of bounds intersects. MeasureOverride rebuilds Slots and runs SolveCollisions, and
 * ArrangeOverride places children from that same list, so arrange depends on the preceding
 * measure. Every overlapping pair gives two candidate moves, one per element, pushing it right or
 * down past the other plus MinGapBetweenElements. WithMinValue, keyed on squared vector length,
 * chooses which move is applied.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Common;

namespace ZenreVex.Common
{
    public class StatsPagePanel : Panel
    {
        public static readonly DependencyProperty MinGapBetweenElementsProperty =
            DependencyProperty.Register("MinGapBetweenElements", typeof(double), typeof(StatsPagePanel),
                new PropertyMetadata(2.0));

        /// <summary>
        /// Filled in MeasureOverride and read by ArrangeOverride; the list object is reused across
        /// measure passes.
        /// </summary>
        public List<ElementSlot> Slots;

        public double MinGapBetweenElements
        {
            get => (double)GetValue(MinGapBetweenElementsProperty);
            set => SetValue(MinGapBetweenElementsProperty, value);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (Slots == null)
                Slots = new List<ElementSlot>();
            else
                Slots.Clear();

            var infiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

            foreach (FrameworkElement child in Children)
            {
                // Infinite size lets each child report its natural size; positions come only from
                // the collision pass.
                child.Measure(infiniteSize);
                Slots.Add(new ElementSlot
                {
                    Element = child,
                    Bounds = new Rect(child.Margin.Left, child.Margin.Top,
                        child.DesiredSize.Width - child.Margin.Left,
                        child.DesiredSize.Height - child.Margin.Top)
                });
            }

            SolveCollisions(Slots);

            if (Slots.Count == 0)
                return new Size();

            // The desired size reaches the furthest right and bottom edges after the slots have
            // been moved.
            return new Size(Slots.Max(x => x.Bounds.X + x.Bounds.Width), Slots.Max(x => x.Bounds.Y + x.Bounds.Height));
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (ElementSlot slot in Slots)
            {
                slot.Element.Arrange(new Rect(slot.Bounds.X - slot.Element.Margin.Left,
                    slot.Bounds.Y - slot.Element.Margin.Top,
                    slot.Bounds.Width + slot.Element.Margin.Left,
                    slot.Bounds.Height + slot.Element.Margin.Top));
            }

            return finalSize;
        }

        private void SolveCollisions(List<ElementSlot> slots)
        {
            // Re-scans after each pass, because moving one slot can create new overlaps with
            // others; it stops only when a scan finds none.
            for (var collisions = FindIntersects(slots); collisions.Count > 0; collisions = FindIntersects(slots))
            {
                // Pairs are found before any move, but they share the ElementSlot objects, so a
                // later pair in the same pass sees Bounds already shifted by an earlier one.
                foreach (var pair in collisions)
                {
                    var minMovingVector = GetMinMovingVector(pair);

                    minMovingVector.Slot.Bounds = minMovingVector.Slot.Bounds.Shift(minMovingVector.Vector.X, minMovingVector.Vector.Y);
                }
            }
        }

        private List<IntersectingPair> FindIntersects(List<ElementSlot> slots)
        {
            var result = new List<IntersectingPair>();

            for (var i = 0; i < slots.Count; i++)
            {
                var slot1 = slots[i];

                // Starting j at i + 1 checks each unordered pair once and never a slot against
                // itself.
                for (var j = i + 1; j < slots.Count; j++)
                {
                    if (slots[j].Bounds.IntersectsWith(slot1.Bounds))
                        result.Add(new IntersectingPair() {Slots = new List<ElementSlot>() {slot1, slots[j]}});
                }
            }

            return result;
        }

        private MovingVector GetMinMovingVector(IntersectingPair pair)
        {
            var firstPair = pair.Slots[0];
            var secondPair = pair.Slots[1];

            return GetMovingVector(firstPair, secondPair);
        }

        /// <summary>
        /// Example: if the overlap starts at (8,2) in item1 = (0,0,10,10) and at (0,0) in item2 =
        /// (8,2,10,10), then vector2 is (0,0), so item1 would move right by 18 - 0 + 2 = 20;
        /// vector1 is (8,2), so item2 would move right by 10 - 8 + 2 = 4.
        /// </summary>
        private MovingVector GetMovingVector(ElementSlot item1, ElementSlot item2)
        {
            var intersectingPart = item1.Bounds.GetIntersectionWith(item2.Bounds);

            // How far the overlap's corner lies inside item1; vector2 below is the same for item2.
            var vector1 = new Vector(intersectingPart.X - item1.Bounds.X, intersectingPart.Y - item1.Bounds.Y);

            var vector2 = new Vector(intersectingPart.X - item2.Bounds.X, intersectingPart.Y - item2.Bounds.Y);

            var movingVectors = new List<MovingVector>();

            // When the overlap's corner sits at least as far right in item2 as it sits down, item1
            // is pushed sideways past item2's right edge; otherwise it is pushed down past item2's
            // bottom edge.
            if (vector2.X >= vector2.Y)
            {
                movingVectors.Add(new MovingVector()
                {
                    Slot = item1,
                    Vector = new Vector(item2.Bounds.Right - item1.Bounds.Left + MinGapBetweenElements, 0)
                });
            }
            else
            {
                movingVectors.Add(new MovingVector()
                {
                    Slot = item1,
                    Vector = new Vector(0, item2.Bounds.Bottom - item1.Bounds.Top + MinGapBetweenElements)
                });
            }

            // The same rule with the roles swapped gives item2's candidate move.
            if (vector1.X >= vector1.Y)
            {
                movingVectors.Add(new MovingVector()
                {
                    Slot = item2, 
                    Vector = new Vector(item1.Bounds.Right - item2.Bounds.Left + MinGapBetweenElements, 0)
                });
            }
            else
            {
                movingVectors.Add(new MovingVector()
                {
                    Slot = item2, 
                    Vector = new Vector(0, item1.Bounds.Bottom - item2.Bounds.Top + MinGapBetweenElements)
                });
            }

            return movingVectors.WithMinValue(x => x.Vector.LengthSquared);
        }
    }

    /// <summary>
    /// Pairs a child with the rectangle it is given in the layout.
    /// </summary>
    public class ElementSlot
    {
        public FrameworkElement Element;

        public Rect Bounds;

        public override string ToString()
        {
            return Bounds.ToString();
        }
    }

    /// <summary>
    /// A proposed shift of one slot, applied by SolveCollisions.
    /// </summary>
    public class MovingVector
    {
        public ElementSlot Slot;

        public Vector Vector;

        public override string ToString()
        {
            return $"{Vector.X},{Vector.Y}";
        }
    }

    /// <summary>
    /// Holds the two overlapping slots, first the one with the lower index.
    /// </summary>
    public class IntersectingPair
    {
        public List<ElementSlot> Slots;

        public override string ToString()
        {
            return Slots[0].ToString() + " x " + Slots[1].ToString();
        }
    }
}
