using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ObteTia.Controls
{
    /// <summary>
    /// Side panel that slides in from the left edge when opened and slides out and hides when
    /// closed.
    /// </summary>
    public class Drawer : ContentControl
    {
        private const int AnimationDurationMs = 200;

        public static readonly DependencyProperty IsOpenedProperty = DependencyProperty.Register("IsOpened", typeof(bool), typeof(Drawer),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenedChanged));

        private readonly TranslateTransform slideTransform = new TranslateTransform();

        public Drawer()
        {
            RenderTransform = slideTransform;
        }

        public bool IsOpened
        {
            get { return (bool)GetValue(IsOpenedProperty); }
            set { SetValue(IsOpenedProperty, value); }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (!IsOpened)
                Visibility = Visibility.Collapsed;
        }

        private static void OnIsOpenedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var drawer = (Drawer)d;
            if ((bool)e.NewValue)
                drawer.AnimateOpen();
            else
                drawer.AnimateClose();
        }

        private void AnimateOpen()
        {
            Visibility = Visibility.Visible;
            // The width is known only after the panel is laid out, so a first opening measures it.
            Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            var width = ActualWidth > 0 ? ActualWidth : DesiredSize.Width;

            var animation = new DoubleAnimation(-width, 0, TimeSpan.FromMilliseconds(AnimationDurationMs))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut }
            };
            slideTransform.BeginAnimation(TranslateTransform.XProperty, animation);
        }

        private void AnimateClose()
        {
            var animation = new DoubleAnimation(0, -ActualWidth, TimeSpan.FromMilliseconds(AnimationDurationMs))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseIn }
            };
            // The panel is hidden once it has slid out, unless it was opened again meanwhile.
            animation.Completed += (s, e) =>
            {
                if (!IsOpened)
                    Visibility = Visibility.Collapsed;
            };
            slideTransform.BeginAnimation(TranslateTransform.XProperty, animation);
        }
    }
}
