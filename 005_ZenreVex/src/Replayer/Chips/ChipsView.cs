using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// Draws chip heaps side by side, each heap a stack of chips seen slightly from above: the
    /// first chip of a heap at the bottom, each next one a little higher.
    /// </summary>
    public class ChipsView : FrameworkElement
    {
        /// <summary>
        /// Height of one chip's edge as a share of the chip width.
        /// </summary>
        private const double ChipThicknessRatio = 0.12;

        /// <summary>
        /// Height of a chip's face as a share of its width (the face is an ellipse).
        /// </summary>
        private const double ChipFaceRatio = 0.6;

        public static readonly DependencyProperty ChipWidthProperty = DependencyProperty.Register(
            nameof(ChipWidth), typeof(double), typeof(ChipsView),
            new FrameworkPropertyMetadata(20d, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ChipsProperty = DependencyProperty.Register(
            nameof(Chips), typeof(List<List<ReplayerChip>>), typeof(ChipsView),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        public double ChipWidth
        {
            get => (double)GetValue(ChipWidthProperty);
            set => SetValue(ChipWidthProperty, value);
        }

        public List<List<ReplayerChip>> Chips
        {
            get => (List<List<ReplayerChip>>)GetValue(ChipsProperty);
            set => SetValue(ChipsProperty, value);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var chips = Chips;

            if (chips == null || chips.Count == 0)
                return new Size(0, 0);

            var maxHeap = 0;
            foreach (var heap in chips)
                maxHeap = System.Math.Max(maxHeap, heap.Count);

            return new Size(chips.Count * ChipWidth, ChipWidth * ChipFaceRatio + maxHeap * ChipWidth * ChipThicknessRatio);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var chips = Chips;

            if (chips == null)
                return;

            var width = ChipWidth;
            var faceHeight = width * ChipFaceRatio;
            var thickness = width * ChipThicknessRatio;
            var bottom = RenderSize.Height;

            for (var heapIndex = 0; heapIndex < chips.Count; heapIndex++)
            {
                var heap = chips[heapIndex];
                var left = heapIndex * width;

                for (var i = 0; i < heap.Count; i++)
                {
                    var face = GetBrush(heap[i].Color, Brushes.Gray);
                    var edge = GetBrush(heap[i].EdgeColor, Brushes.White);
                    var pen = new Pen(edge, System.Math.Max(1, width / 12));
                    var center = new Point(left + width / 2, bottom - faceHeight / 2 - i * thickness);

                    // The edge: the face drawn once more, a chip thickness lower, under the face.
                    drawingContext.DrawEllipse(face, new Pen(Brushes.Black, 0.5), new Point(center.X, center.Y + thickness / 2), width / 2, faceHeight / 2);
                    drawingContext.DrawEllipse(face, pen, center, width / 2 - pen.Thickness / 2, faceHeight / 2 - pen.Thickness / 2);
                }
            }
        }

        private static Brush GetBrush(string color, Brush fallback)
        {
            if (string.IsNullOrWhiteSpace(color))
                return fallback;

            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
            brush.Freeze();
            return brush;
        }
    }
}
