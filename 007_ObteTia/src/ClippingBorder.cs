using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObteTia
{
    /// <summary>
    /// Border that clips its child to the inside of its rounded corners, so the child's content
    /// does not show past the corners.
    /// </summary>
    public class ClippingBorder : Border
    {
        private object oldClip;

        public override UIElement Child
        {
            get { return base.Child; }
            set
            {
                if (Child != value)
                {
                    // The clip set on the previous child is given back its earlier value.
                    if (Child != null)
                        Child.SetValue(ClipProperty, oldClip);

                    oldClip = value?.ReadLocalValue(ClipProperty);
                    base.Child = value;
                }
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            ApplyChildClip();
            base.OnRender(dc);
        }

        /// <summary>
        /// Sets the child's clip to its rendered rectangle with the corner radii, each less half
        /// of the border thickness on that corner's sides.
        /// </summary>
        protected virtual void ApplyChildClip()
        {
            var child = Child;
            if (child == null)
                return;

            var radius = CornerRadius;
            var thickness = BorderThickness;
            var size = child.RenderSize;

            var topLeft = Math.Max(0.0, radius.TopLeft - Math.Max(thickness.Left, thickness.Top) * 0.5);
            var topRight = Math.Max(0.0, radius.TopRight - Math.Max(thickness.Right, thickness.Top) * 0.5);
            var bottomRight = Math.Max(0.0, radius.BottomRight - Math.Max(thickness.Right, thickness.Bottom) * 0.5);
            var bottomLeft = Math.Max(0.0, radius.BottomLeft - Math.Max(thickness.Left, thickness.Bottom) * 0.5);

            child.Clip = CreateRoundedRectangle(size, topLeft, topRight, bottomRight, bottomLeft);
        }

        private static Geometry CreateRoundedRectangle(Size size, double topLeft, double topRight, double bottomRight, double bottomLeft)
        {
            double width = size.Width;
            double height = size.Height;

            // Radii are limited so that two corners on one side never overlap.
            double scale = 1.0;
            scale = Math.Min(scale, Fit(width, topLeft + topRight));
            scale = Math.Min(scale, Fit(width, bottomLeft + bottomRight));
            scale = Math.Min(scale, Fit(height, topLeft + bottomLeft));
            scale = Math.Min(scale, Fit(height, topRight + bottomRight));
            topLeft *= scale;
            topRight *= scale;
            bottomRight *= scale;
            bottomLeft *= scale;

            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                context.BeginFigure(new Point(topLeft, 0), true, true);
                context.LineTo(new Point(width - topRight, 0), false, false);
                if (topRight > 0)
                    context.ArcTo(new Point(width, topRight), new Size(topRight, topRight), 0, false, SweepDirection.Clockwise, false, false);
                context.LineTo(new Point(width, height - bottomRight), false, false);
                if (bottomRight > 0)
                    context.ArcTo(new Point(width - bottomRight, height), new Size(bottomRight, bottomRight), 0, false, SweepDirection.Clockwise, false, false);
                context.LineTo(new Point(bottomLeft, height), false, false);
                if (bottomLeft > 0)
                    context.ArcTo(new Point(0, height - bottomLeft), new Size(bottomLeft, bottomLeft), 0, false, SweepDirection.Clockwise, false, false);
                context.LineTo(new Point(0, topLeft), false, false);
                if (topLeft > 0)
                    context.ArcTo(new Point(topLeft, 0), new Size(topLeft, topLeft), 0, false, SweepDirection.Clockwise, false, false);
            }
            geometry.Freeze();
            return geometry;
        }

        private static double Fit(double length, double radii)
        {
            return radii > length && radii > 0 ? length / radii : 1.0;
        }
    }
}
