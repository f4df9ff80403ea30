using System.Collections.Generic;
using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One line of a chart: its points as fractions of the plot (Y 0 at the top), its colour and
    /// its name.
    /// </summary>
    public class GraphLineData
    {
        public List<Point> Points;
        public string Brush;
        public string GraphName;
    }
}
