using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public static class ResizingHelper
    {
        /// <summary>
        /// How a drag of a thumb changes bounds: a left or top thumb moves that edge (the origin
        /// moves by the shift and the size changes by the opposite amount), a right or bottom thumb
        /// changes the size only, and the centre thumb moves the whole bounds.
        /// </summary>
        public static DeltaSize GetShiftDeltaSize(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlignment)
        {
            if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlignment == VerticalAlignment.Center)
                return new DeltaSize(shiftX, shiftY, 0, 0);

            double x = 0, y = 0, width = 0, height = 0;

            if (thumbHorizontalAlignment == HorizontalAlignment.Left)
            {
                x = shiftX;
                width = -shiftX;
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right)
            {
                width = shiftX;
            }

            if (thumbVerticalAlignment == VerticalAlignment.Top)
            {
                y = shiftY;
                height = -shiftY;
            }
            else if (thumbVerticalAlignment == VerticalAlignment.Bottom)
            {
                height = shiftY;
            }

            return new DeltaSize(x, y, width, height);
        }
    }
}
