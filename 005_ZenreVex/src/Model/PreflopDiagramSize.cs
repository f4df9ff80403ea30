using System.Windows;

namespace ZenreVex.Model
{
    /// <summary>
    /// One of the allowed preflop diagram sizes (DataView.PreflopDiagramAllowedSizes): the edge of
    /// the square diagram and how its cells are drawn at that size.
    /// </summary>
    public class PreflopDiagramSize
    {
        public int Id;
        public double Edge;
        public bool ShowCardMarkers;
        public bool ShowGridLines;
        public bool MarginBetwwenCells = true;
        public bool ShowCellAbbreviations;
        public double CellAbbrFontSize;
        public FontWeight AbbreviationFontWeight = FontWeights.Normal;
        public bool ShowHandsCounts;
        public double HandsCountFontSizeReduced;
        public double CornerRadius;
    }
}
