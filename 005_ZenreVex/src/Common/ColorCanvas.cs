using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZenreVex.Common
{
    /// <summary>
    /// Colour field to pick a colour with the mouse: hue runs left to right, and the colour fades
    /// to black downwards. SelectedColor follows the pointer while the button is held, and
    /// SelectingColorCompleted is raised when it is released.
    /// </summary>
    public class ColorCanvas : Grid
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(ColorCanvas), new PropertyMetadata(Colors.Gray));

        private static readonly Color[] HueStops =
        {
            Colors.Red, Colors.Yellow, Colors.Lime, Colors.Cyan, Colors.Blue, Colors.Magenta, Colors.Red
        };

        public event Action SelectingColorCompleted;

        public ColorCanvas()
        {
            MinWidth = 120;
            MinHeight = 80;

            var hue = new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(1, 0) };
            for (int i = 0; i < HueStops.Length; i++)
                hue.GradientStops.Add(new GradientStop(HueStops[i], (double)i / (HueStops.Length - 1)));

            var shade = new LinearGradientBrush(Colors.Transparent, Colors.Black, new Point(0, 0), new Point(0, 1));

            Children.Add(new Rectangle { Fill = hue });
            Children.Add(new Rectangle { Fill = shade });
            Background = Brushes.Transparent;
        }

        public Color SelectedColor
        {
            get => (Color)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            CaptureMouse();
            SelectAt(e.GetPosition(this));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseCaptured)
                SelectAt(e.GetPosition(this));
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!IsMouseCaptured)
                return;

            ReleaseMouseCapture();
            SelectingColorCompleted?.Invoke();
        }

        private void SelectAt(Point point)
        {
            if (ActualWidth <= 0 || ActualHeight <= 0)
                return;

            var x = Math.Max(0, Math.Min(1, point.X / ActualWidth));
            var y = Math.Max(0, Math.Min(1, point.Y / ActualHeight));

            var position = x * (HueStops.Length - 1);
            var index = Math.Min((int)position, HueStops.Length - 2);
            var from = HueStops[index];
            var to = HueStops[index + 1];
            var t = position - index;
            var brightness = 1 - y;

            SelectedColor = Color.FromRgb(
                (byte)Math.Round((from.R + (to.R - from.R) * t) * brightness),
                (byte)Math.Round((from.G + (to.G - from.G) * t) * brightness),
                (byte)Math.Round((from.B + (to.B - from.B) * t) * brightness));
        }
    }
}
