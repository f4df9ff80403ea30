/*
 * A WPF Border that takes no space and draws nothing when its content leaves no room inside the
 * border lines. Measuring then reports zero size, and rendering is skipped while the actual height
 * is almost zero.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using JetBrains.Annotations;

namespace ZenreVex.DataView
{
    public class BorderlessEmptyBorder : Border
    {
        protected override Size MeasureOverride(Size constraint)
        {
            var measureOverride = base.MeasureOverride(constraint);

            // For example, a thickness of 1 on each side gives 2 per axis, so a measured width of
            // 2 or less returns 0×0.
            if (measureOverride.Width <= BorderThickness.Left + BorderThickness.Right ||
                measureOverride.Height <= BorderThickness.Top + BorderThickness.Bottom)
            {
                return new Size(0, 0);
            }

            return measureOverride;
        }

        protected override void OnRender([NotNull] DrawingContext dc)
        {
            // hide Borderless empty borders due to insufficient space
            if (ActualHeight.IsAlmostZero())
                return;

            base.OnRender(dc);
        }
    }
}
