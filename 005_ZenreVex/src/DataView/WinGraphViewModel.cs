using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Win graph: the four running totals drawn by WinGraphLines, and one chart line per shown
    /// total for the point details under the mouse.
    /// </summary>
    public class WinGraphViewModel : GraphViewModel
    {
        public WinGraphViewModel(List<WinGraphPoint> points, List<GraphGridLineData> verticalGridLines,
            List<GraphGridLineData> horizontalGridLines, string unitsX, string unitsY, Range rangeX, Range rangeY,
            WinGraphOptions options)
            : base(GetLines(points, options), verticalGridLines, horizontalGridLines, unitsX, unitsY, rangeX, rangeY)
        {
            Options = options;
            Points = points;
            Lines = new WinGraphLinesViewModel(points, options.IsNetWonShown, options.IsAllinEvShown,
                options.IsWonAtSdShown, options.IsWonWithoutSdShown);
        }

        public WinGraphOptions Options { get; }

        public List<WinGraphPoint> Points { get; }

        public WinGraphLinesViewModel Lines { get; }

        /// <summary>
        /// Colours match the pens of WinGraphLines.
        /// </summary>
        private static List<GraphLineViewModel> GetLines(List<WinGraphPoint> points, WinGraphOptions options)
        {
            var lines = new List<GraphLineViewModel>();

            if (options.IsNetWonShown)
                lines.Add(CreateLine(points.Select(x => new Point(x.X, x.AmountWon)), "#11bb73", "Net won"));
            if (options.IsAllinEvShown)
                lines.Add(CreateLine(points.Select(x => new Point(x.X, x.AllinEv)), "#fdff51", "All-in EV"));
            if (options.IsWonAtSdShown)
                lines.Add(CreateLine(points.Select(x => new Point(x.X, x.AmountWonAtSd)), "#3c9ff4", "Won at showdown"));
            if (options.IsWonWithoutSdShown)
                lines.Add(CreateLine(points.Select(x => new Point(x.X, x.AmountWonWithoutSd)), "#e53e74", "Won without showdown"));

            return lines;
        }

        private static GraphLineViewModel CreateLine(IEnumerable<Point> points, string brush, string name)
        {
            return new GraphLineViewModel(new GraphLineData { Points = points.ToList(), Brush = brush, GraphName = name });
        }
    }
}
