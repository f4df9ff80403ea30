/*
 * Draws a circular ink splash over an element. The constructor builds a round Border at the
 * starting ink size and gives it a scale-then-translate transform. The caller adds the adorner to
 * the element's AdornerLayer, and its Loaded event then moves the ink to the pointer and scales it
 * up. HideWithAnimationAndRemove fades the adorner out and takes it off the layer when the fade
 * completes.
 */
using ObteTia.Extensions;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace ObteTia
{
    /// <summary>
    /// Each instance is one splash. The transform fields are shared between the constructor, which
    /// sets their centre and start offset, and ShowwithAnimation, which moves and animates them.
    /// </summary>
    public class InkAdorner : Adorner
    {
        private readonly UIElement adornedElement;
        private readonly Brush inkBrush;
        private readonly int animDurationMs;
        private readonly double maxScale;
        private readonly double animScaleRatio;
        private readonly Brush clipBrush;
        private readonly bool followMouseClick;

        private Border border;
        private Ellipse ellipse;
        private ScaleTransform scaleTransform;
        private TranslateTransform translateTransform;

        public InkAdorner(UIElement adornedElement, Brush inkBrush, int animDurationMs, int initialInk, double animScaleRatio, Brush clipBrush, bool followMouseClick) : base(adornedElement)
        {
            this.adornedElement = adornedElement;
            this.inkBrush = inkBrush;
            this.animDurationMs = animDurationMs;
            this.animScaleRatio = animScaleRatio;
            this.clipBrush = clipBrush;
            this.followMouseClick = followMouseClick;

            maxScale = initialInk / Math.Max(adornedElement.RenderSize.Width, adornedElement.RenderSize.Height);
            if (maxScale < 0)
                maxScale = 400 * animScaleRatio / Math.Max(adornedElement.RenderSize.Width, adornedElement.RenderSize.Height);

            // A corner radius far above half the side makes WPF draw the square border as a circle
            // of diameter initialInk.
            border = new Border()
            {
                Background = inkBrush,
                CornerRadius = new CornerRadius(999),
                Width = initialInk,
                Height = initialInk,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };

            ellipse = new Ellipse()
            {
                Fill = inkBrush,
                Opacity = 0,
                StrokeThickness = 0,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };

            // Scaling about the square's middle makes the ink grow outward from its centre. The
            // halves use integer division, so an initialInk of 9 puts the centre at 4.
            scaleTransform = new ScaleTransform() { CenterX = initialInk / 2, CenterY = initialInk / 2 };
            translateTransform = new TranslateTransform(10, 10);
            // Scale runs before translate, so the offset is not multiplied by the scale and the
            // ink grows in place wherever it was moved.
            TransformGroup tg = new TransformGroup();
            tg.Children.Add(scaleTransform);
            tg.Children.Add(translateTransform);
            border.RenderTransformOrigin = new Point(0, 0);
            border.RenderTransform = tg;

            // The clip keeps the growing ink inside the element's bounds, and the clip brush, when
            // given, shapes it to an ellipse. Size and clip are captured once here, so a later
            // resize of the element is not followed.
            Clip = new RectangleGeometry(new Rect(0, 0, adornedElement.RenderSize.Width, adornedElement.RenderSize.Height));
            OpacityMask = clipBrush;
            Width = adornedElement.RenderSize.Width;
            Height = adornedElement.RenderSize.Height;

            Loaded += InkAdorner_Loaded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InkAdorner_Loaded(object sender, RoutedEventArgs e)
        {
            ShowwithAnimation();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowwithAnimation()
        {
            Point position = new Point();
            if (followMouseClick)
            {
                // The position is relative to the adorner, which covers the element from its
                // top-left corner. It places the ink's top-left corner at the click, so the ink's
                // centre lies half of initialInk to the right of and below the click.
                position = System.Windows.Input.Mouse.GetPosition(this);

                translateTransform.X = position.X;
                translateTransform.Y = position.Y;
            }

            // With initialInk 10 and animScaleRatio 20, the circle grows from 10 to 200 pixels
            // across and then holds that size.
            DoubleAnimation anim = new DoubleAnimation(1, animScaleRatio, new Duration(new TimeSpan(0, 0, 0, 0, animDurationMs)));
            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, anim);
            scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, anim);

            DoubleAnimation anim2 = new DoubleAnimation(0, 1, new Duration(new TimeSpan(0, 0, 0, 0, animDurationMs)));
            ellipse.BeginAnimation(Ellipse.OpacityProperty, anim2);
        }

        /// <summary>
        /// Fades the whole adorner from full opacity to zero over the given time, which can differ
        /// from the grow time. The adorner is removed when the fade completes, and the animation is
        /// returned so callers can observe it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DoubleAnimation HideWithAnimationAndRemove(int animDurationMs)
        {
            DoubleAnimation anim = new DoubleAnimation(1, 0, new Duration(new TimeSpan(0, 0, 0, 0, animDurationMs)));
            anim.Completed += Anim_Completed;
            this.BeginAnimation(OpacityProperty, anim);
            return anim;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Anim_Completed(object sender, EventArgs e)
        {
            RemoveFromAdorderLayer();
        }

        /// <summary>
        /// When the element has no adorner layer, nothing is removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveFromAdorderLayer()
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(adornedElement);
            if (layer != null)
            {
                layer.Remove(this);
            }
        }

        protected override int VisualChildrenCount => 1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Visual GetVisualChild(int index)
        {
            // The border is the only visual child, so any index other than 0 is rejected.
            if (index != 0)
                throw new ArgumentOutOfRangeException();

            return border;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The border keeps its own Width, Height and top-left alignment, so arranging it in
            // the full rect leaves it at the origin for its transforms to move. Its size becomes
            // the adorner's render size.
            border.Arrange(new Rect(new Point(0, 0), finalSize));
            ellipse.Arrange(new Rect(new Point(0, 0), finalSize));

            return new Size(border.ActualWidth, border.ActualHeight);
        }
    }
}
