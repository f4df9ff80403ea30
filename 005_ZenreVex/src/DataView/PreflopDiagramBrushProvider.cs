using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Brushes of the empty preflop chart, one per chart size and built once: the background
    /// paints pairs, suited and offsuit cells in their configured colours; the foreground draws the
    /// grid lines and, for large sizes, the hand class of each cell.
    /// </summary>
    public static class PreflopDiagramBrushProvider
    {
        private static readonly Dictionary<int, Brush> BackgroundBrushes = new Dictionary<int, Brush>();
        private static readonly Dictionary<int, BitmapCacheBrush> ForegroundBrushes = new Dictionary<int, BitmapCacheBrush>();

        public static Brush GetBackgroundBrush(int sizeId)
        {
            if (BackgroundBrushes.TryGetValue(sizeId, out var cached))
                return cached;

            var size = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(sizeId) ?? PreflopDiagramAllowedSizes.GetMaxSize();
            var cellEdge = size.Edge / 13d;
            var config = ConfigPreflopDiagram.I;
            var pairs = (config.PairsBackground ?? "#3a3a3a").ToBrush();
            var suited = (config.SuitBackground ?? "#303030").ToBrush();
            var offsuit = (config.OffsuitBackground ?? "#262626").ToBrush();

            var drawing = new DrawingGroup();
            for (var row = 0; row < 13; row++)
            {
                for (var column = 0; column < 13; column++)
                {
                    var brush = row == column ? pairs : row < column ? suited : offsuit;
                    drawing.Children.Add(new GeometryDrawing(brush, null,
                        new RectangleGeometry(new Rect(column * cellEdge, row * cellEdge, cellEdge, cellEdge))));
                }
            }

            var result = new DrawingBrush(drawing) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top };
            result.Freeze();
            BackgroundBrushes[sizeId] = result;
            return result;
        }

        /// <summary>
        /// Null for an unknown size id.
        /// </summary>
        public static BitmapCacheBrush GetForegroundBrush(int sizeId)
        {
            if (ForegroundBrushes.TryGetValue(sizeId, out var cached))
                return cached;

            var size = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(sizeId);
            if (size == null)
                return null;

            var cellEdge = size.Edge / 13d;
            var foreground = (ConfigPreflopDiagram.I.Foreground ?? "#80FFFFFF").ToBrush();
            var canvas = new Canvas { Width = size.Edge, Height = size.Edge };

            if (size.ShowGridLines)
            {
                for (var i = 1; i < 13; i++)
                {
                    canvas.Children.Add(new Line { X1 = i * cellEdge, X2 = i * cellEdge, Y1 = 0, Y2 = size.Edge, Stroke = foreground, StrokeThickness = 0.5 });
                    canvas.Children.Add(new Line { X1 = 0, X2 = size.Edge, Y1 = i * cellEdge, Y2 = i * cellEdge, Stroke = foreground, StrokeThickness = 0.5 });
                }
            }

            if (size.ShowCellAbbreviations)
            {
                for (var cellNmb = 0; cellNmb < 169; cellNmb++)
                {
                    var text = new TextBlock
                    {
                        Text = cellNmb.ToPreflopCellAbbr(),
                        FontSize = size.CellAbbrFontSize,
                        FontWeight = size.AbbreviationFontWeight,
                        Foreground = foreground,
                        Width = cellEdge,
                        TextAlignment = TextAlignment.Center
                    };
                    Canvas.SetLeft(text, cellNmb % 13 * cellEdge);
                    Canvas.SetTop(text, cellNmb / 13 * cellEdge);
                    canvas.Children.Add(text);
                }
            }

            canvas.Measure(new Size(size.Edge, size.Edge));
            canvas.Arrange(new Rect(0, 0, size.Edge, size.Edge));

            var result = new BitmapCacheBrush(canvas) { BitmapCache = new System.Windows.Media.BitmapCache() };
            ForegroundBrushes[sizeId] = result;
            return result;
        }
    }
}
