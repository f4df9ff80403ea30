using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common;
using ZenreVex.Common.Controls.AttachedEvents;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Draws the filled cells of a 13x13 preflop chart: raise cells in the raise colour, call
    /// cells in the call colour, a double cell split between both in proportion to its hands.
    /// Hit tests give the cell under a point as a PreflopDiagramCellDrawnElement.
    /// </summary>
    public class PreflopDiagramDataRendered : FrameworkElement, IDrawnElementsHitTester
    {
        private readonly List<PreflopDiagramCellRenderData> _cells;
        private readonly double _cellEdge;
        private readonly BrushCache _brushCache;
        private readonly PreflopDiagramSize _size;
        private readonly Dictionary<PreflopDiagramCellRenderData, PreflopDiagramCellDrawnElement> _drawnElements =
            new Dictionary<PreflopDiagramCellRenderData, PreflopDiagramCellDrawnElement>();

        public PreflopDiagramDataRendered(List<PreflopDiagramCellRenderData> cells, double cellEdge, BrushCache brushCache, PreflopDiagramSize size)
        {
            _cells = cells.ToList();
            _cellEdge = cellEdge;
            _brushCache = brushCache;
            _size = size;
            Width = cellEdge * 13;
            Height = cellEdge * 13;
        }

        protected override void OnRender(DrawingContext dc)
        {
            foreach (var cell in _cells)
            {
                var rect = new Rect(cell.Column * _cellEdge, cell.Row * _cellEdge, _cellEdge, _cellEdge);
                var raiseCount = cell.RaiseHands?.Count ?? 0;
                var callCount = cell.CallHands?.Count ?? 0;

                if (cell.IsDoubleCell)
                {
                    var raiseWidth = _cellEdge * raiseCount / (raiseCount + callCount);
                    dc.DrawRectangle(_brushCache.GetBrush(cell.RaiseColor), null, new Rect(rect.X, rect.Y, raiseWidth, rect.Height));
                    dc.DrawRectangle(_brushCache.GetBrush(cell.CallColor), null, new Rect(rect.X + raiseWidth, rect.Y, rect.Width - raiseWidth, rect.Height));
                }
                else
                {
                    dc.DrawRectangle(_brushCache.GetBrush(cell.IsRaiseOnlyCell ? cell.RaiseColor : cell.CallColor), null, rect);
                }

                if (!_size.ShowHandsCounts)
                    continue;

                var text = cell.IsRaiseOnlyCell ? cell.RaiseHandsCountString
                    : cell.IsCallOnlyCell ? cell.CallHandsCountString
                    : cell.RaiseHandsCountString + "/" + cell.CallHandsCountString;
                var formattedText = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                    FontProvider.ArialTypeface, cell.RaiseHandsCountFontSize, _brushCache.GetBrush(cell.RaiseHandsCountBrush));
                if (formattedText.Width < _cellEdge)
                    dc.DrawText(formattedText, new Point(rect.X + (_cellEdge - formattedText.Width) / 2, rect.Bottom - formattedText.Height));
            }
        }

        public object GetHitedDrawnElement(Point point)
        {
            var column = (int)(point.X / _cellEdge);
            var row = (int)(point.Y / _cellEdge);
            var cell = _cells.FirstOrDefault(x => x.Column == column && x.Row == row);
            if (cell == null)
                return null;

            // The same element is returned for the same cell, so hovering within a cell is one hover.
            if (!_drawnElements.TryGetValue(cell, out var drawnElement))
            {
                drawnElement = new PreflopDiagramCellDrawnElement(cell.GetAllHandsIds().ToList(), cell.IsRaiseFilter, cell.CellNmb);
                _drawnElements.Add(cell, drawnElement);
            }

            return drawnElement;
        }
    }
}
