using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Common;
using Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class PostflopDiagramLargeView : Grid
    {
        private static FontOptions _fontOptions;

        /// <summary>
        /// Shared by every instance; set once when the type is first used.
        /// </summary>
        static PostflopDiagramLargeView()
        {
            _fontOptions = new FontOptions
            {
                Foreground = "White",
                FontSize = 12
            };
            _diagramParentColor = BrushCache.Default.GetBrush("#262626");
            // Fixed width of 300 and a minimum height of 15 for the diagram parent.
            _diagramParentWidth = 300;
            _diagramParentMinHeight = 15;
        }

        private static Brush _diagramParentColor;

        private static double _diagramParentWidth;
        private static double _diagramParentMinHeight;
    }
}
