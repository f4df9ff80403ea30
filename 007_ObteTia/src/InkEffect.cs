/*
 * Attached properties turn on an ink ripple for a FrameworkElement and set its colour, size, speed
 * and shape. Setting Enabled to true runs RegisterEnabled, which hooks preview mouse handlers at
 * most once per element and marks the element with a private flag. Each left press reads the
 * current property values, derives a starting ink size when none is set, and adds a new InkAdorner
 * to the element's adorner layer. Each left release fetches an InkAdorner from the element and
 * fades it out, so property changes apply from the next press on.
 */
using ObteTia.Extensions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObteTia
{
    public class InkEffect
    {
        /// <summary>
        /// Defaults to false. Its change callback is what wires the mouse handlers, so an element
        /// shows ink only after this has been set to true at least once.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(InkEffect), new PropertyMetadata(false, RegisterEnabled));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        /// <summary>
        /// This is the fill of the ink circle, and it stays black unless set.
        /// </summary>
        public static readonly DependencyProperty InkBrushProperty = DependencyProperty.RegisterAttached("InkBrush", typeof(Brush), typeof(InkEffect), new PropertyMetadata(Brushes.Black));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Brush GetInkBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(InkBrushProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetInkBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(InkBrushProperty, value);
        }

        /// <summary>
        /// Starting ink diameter in pixels. The default of 0 makes the press handler derive it from
        /// the element's size.
        /// </summary>
        public static readonly DependencyProperty InialInkSizeProperty = DependencyProperty.RegisterAttached("InialInkSize", typeof(int), typeof(InkEffect), new PropertyMetadata(0));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetInialInkSize(DependencyObject obj)
        {
            return (int)obj.GetValue(InialInkSizeProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetInialInkSize(DependencyObject obj, int value)
        {
            obj.SetValue(InialInkSizeProperty, value);
        }

        /// <summary>
        /// The ink's scale animates from 1 up to this factor. It also divides the derived starting
        /// size, so the fully grown ink spans about MaxInkSpaceRatio of the element's larger side.
        /// </summary>
        public static readonly DependencyProperty AnimationScaleProperty = DependencyProperty.RegisterAttached("AnimationScale", typeof(double), typeof(InkEffect), new PropertyMetadata(20.0));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetAnimationScale(DependencyObject obj)
        {
            return (double)obj.GetValue(AnimationScaleProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetAnimationScale(DependencyObject obj, double value)
        {
            obj.SetValue(AnimationScaleProperty, value);
        }

        /// <summary>
        /// Sets the length in milliseconds of both the grow animation and the fade-out.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationMsProperty = DependencyProperty.RegisterAttached("AnimationDurationMs", typeof(int), typeof(InkEffect), new PropertyMetadata(200));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetAnimationDurationMs(DependencyObject obj)
        {
            return (int)obj.GetValue(AnimationDurationMsProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetAnimationDurationMs(DependencyObject obj, int value)
        {
            obj.SetValue(AnimationDurationMsProperty, value);
        }

        /// <summary>
        /// Share of the element's larger side that the fully grown ink spans when InialInkSize is
        /// 0.
        /// </summary>
        public static readonly DependencyProperty MaxInkSpaceRatioProperty = DependencyProperty.RegisterAttached("MaxInkSpaceRatio", typeof(double), typeof(InkEffect), new PropertyMetadata(0.9));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetMaxInkSpaceRatio(DependencyObject obj)
        {
            return (double)obj.GetValue(MaxInkSpaceRatioProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetMaxInkSpaceRatio(DependencyObject obj, double value)
        {
            obj.SetValue(MaxInkSpaceRatioProperty, value);
        }

        /// <summary>
        /// When true, the ink is masked to the ellipse inscribed in the element instead of filling
        /// its whole rectangle.
        /// </summary>
        public static readonly DependencyProperty EllipsoidOpacityProperty = DependencyProperty.RegisterAttached("EllipsoidOpacity", typeof(bool), typeof(InkEffect), new PropertyMetadata(false));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetEllipsoidOpacity(DependencyObject obj)
        {
            return (bool)obj.GetValue(EllipsoidOpacityProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetEllipsoidOpacity(DependencyObject obj, bool value)
        {
            obj.SetValue(EllipsoidOpacityProperty, value);
        }

        /// <summary>
        /// When true, the ink starts at the pointer. When false, it stays at the adorner's fixed
        /// offset near the element's top-left corner.
        /// </summary>
        public static readonly DependencyProperty FollowMouseClickProperty = DependencyProperty.RegisterAttached("FollowMouseClick", typeof(bool), typeof(InkEffect), new PropertyMetadata(true));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetFollowMouseClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(FollowMouseClickProperty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetFollowMouseClick(DependencyObject obj, bool value)
        {
            obj.SetValue(FollowMouseClickProperty, value);
        }

        /// <summary>
        /// This per-element guard stops a second pair of handlers from being attached when Enabled
        /// is turned off and on again.
        /// </summary>
        private static readonly DependencyProperty InkHandlersAttachedProperty = DependencyProperty.RegisterAttached("InkHandlersAttached", typeof(bool), typeof(InkEffect), new PropertyMetadata(false));

        /// <summary>
        /// Runs on every change of Enabled; the first enabling attaches the handlers below, and the
        /// press handler does nothing while Enabled is false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void RegisterEnabled(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The target must be a FrameworkElement; for anything else the cast gives null and
            // enabling throws. Preview events tunnel, so presses still register when the element
            // or a child marks the bubbling mouse events handled, as Button does.
            var element = d as FrameworkElement;
            if (!(bool)e.NewValue || (bool)element.GetValue(InkHandlersAttachedProperty))
                return;
            element.SetValue(InkHandlersAttachedProperty, true);
            // 显示波纹
            element.PreviewMouseLeftButtonDown += (s, e1) =>
            {
                if (!GetEnabled(d))
                    return;
                int initialInk = GetInialInkSize(d);
                double scale = GetAnimationScale(d);
                // Worked example: a 100 by 40 element with ratio 0.9 and scale 20 gives
                // Math.Round(100 × 0.9 / 20) = Math.Round(4.5) = 4, because Math.Round rounds
                // halves to even. The ink then grows from 4 to 80 pixels.
                if (initialInk == 0)
                    initialInk = (int)Math.Round(Math.Max(element.ActualHeight, element.ActualWidth) * GetMaxInkSpaceRatio(d) / scale);
                Brush clipBrush = null;
                // A DrawingBrush stretches its drawing to fill the target by default, so it does
                // not matter that the ellipse is centred on the origin. The black ellipse becomes
                // an opaque mask over the element's inscribed ellipse, and everything outside it
                // is transparent.
                if (GetEllipsoidOpacity(d))
                {
                    clipBrush = new DrawingBrush() { Drawing = new GeometryDrawing()
                    {
                        Brush = Brushes.Black,
                        Geometry = new EllipseGeometry(new Point(), element.ActualWidth / 2, element.ActualHeight / 2)
                    } };
                }
                // A fresh adorner is built on each press. It begins growing when the layer loads
                // it.
                var adorner = new InkAdorner(element, GetInkBrush(d), GetAnimationDurationMs(d), initialInk, scale, clipBrush, GetFollowMouseClick(d));
                var layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(element);
                // Without an adorner layer above the element, for example when there is no window
                // or AdornerDecorator, a press shows no ink.
                if (layer != null)
                    layer.Add(adorner);
            };

            // 隐藏波纹
            element.PreviewMouseLeftButtonUp += (s, e1) =>
            {
                // This handler does not check Enabled, so ink that is already shown still fades
                // after Enabled is turned off.
                if (System.Windows.Documents.AdornerLayer.GetAdornerLayer(element) == null)
                    return;
                // Each release fades only the one InkAdorner that GetAdorner returns, using the
                // AnimationDurationMs value at release time.
                InkAdorner adorner = element.GetAdorner<InkAdorner>();
                if (adorner != null)
                {
                    adorner.HideWithAnimationAndRemove(GetAnimationDurationMs(d));
                }
            };
        }
    }
}
