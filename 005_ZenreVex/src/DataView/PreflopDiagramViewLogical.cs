using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Controls.AttachedEvents;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Preflop chart of a filter stat: the 13x13 hand classes, each coloured by the player's raise
    /// and call hands that hit the filter in it. Hovering a cell opens the list of its hands.
    /// </summary>
    public class PreflopDiagramViewLogical : FrameworkElementLogical
    {
        public static BrushCache PreflopDiagramBrushCache = new BrushCache();

        private readonly PreflopDiagramOptions _options;
        private readonly StatisticsViewData _data;
        private readonly StatisticsViewContext _context;
        private readonly bool _isRestricted;
        private readonly int _betSizingId;
        private readonly bool? _isRaiseRange;

        /// <summary>
        /// isRestricted keeps only hands against the hero; betSizingId (0 for all) keeps only hands
        /// of that sizing; isRaiseRange draws only the raise (true) or only the call (false) hands,
        /// null draws both.
        /// </summary>
        public PreflopDiagramViewLogical(PreflopDiagramOptions options, StatisticsViewData data, StatisticsViewContext context,
            bool isRestricted = false, int betSizingId = 0, bool? isRaiseRange = null)
        {
            _options = options;
            _data = data;
            _context = context;
            _isRestricted = isRestricted;
            _betSizingId = betSizingId;
            _isRaiseRange = isRaiseRange;
            Cells = new List<PreflopDiagramCellRenderData>();
            UpdateCells();
        }

        public List<PreflopDiagramCellRenderData> Cells { get; }

        public PreflopDiagramSize Size => PreflopDiagramAllowedSizes.GetPreflopDiagramSize(_options.SizeId) ?? PreflopDiagramAllowedSizes.GetMaxSize();

        private void UpdateCells()
        {
            Cells.Clear();

            var statData = _data.StatData ?? _data.GameTypeStatData?.GetStatData(_options.FilterId);
            var cellDatas = statData?.PreflopDiagramData?.PreflopCellDatas;
            if (cellDatas == null || cellDatas.Count == 0)
                return;

            var hands = cellDatas.Where(x => (!_isRestricted || x.IsVsHero) && (_betSizingId == 0 || x.BetSizingId == _betSizingId))
                .Where(x => _isRaiseRange == null || x.StoresRaisedHand == _isRaiseRange.Value)
                .ToList();
            if (hands.Count == 0)
                return;

            var byCell = hands.GroupBy(x => x.CellNmb).ToList();
            // Colour values compare each cell with the fullest cell, weighted by its combinations.
            var maxRaise = Math.Max(1, byCell.Max(x => x.Count(y => y.StoresRaisedHand) / (double)PreflopDiagramHelper.GetCellWeight(x.Key)));
            var maxCall = Math.Max(1, byCell.Max(x => x.Count(y => !y.StoresRaisedHand) / (double)PreflopDiagramHelper.GetCellWeight(x.Key)));

            foreach (var cell in byCell)
            {
                var raiseHands = cell.Where(x => x.StoresRaisedHand).Select(x => x.HandId).Distinct().ToList();
                var callHands = cell.Where(x => !x.StoresRaisedHand).Select(x => x.HandId).Distinct().ToList();
                var weight = (double)PreflopDiagramHelper.GetCellWeight(cell.Key);

                Cells.Add(new PreflopDiagramCellRenderData((byte)cell.Key, raiseHands, callHands,
                    raiseHands.Count / weight / maxRaise * 100, callHands.Count / weight / maxCall * 100,
                    _isRaiseRange, _data.Player, _isRaiseRange == null, Size, ConfigPreflopDiagram.I));
            }
        }

        public override FrameworkElement GetRootView()
        {
            var size = Size;
            var grid = new Grid { Width = size.Edge, Height = size.Edge };
            grid.Children.Add(new PreflopDiagramDataRendered(Cells, size.Edge / 13d, PreflopDiagramBrushCache, size));

            var rendered = (PreflopDiagramDataRendered)grid.Children[0];
            DrawnElementMouseEvents.SetEnabled(rendered, true);
            DrawnElementMouseEvents.AddMouseHoverDrawnElementHandler(rendered, OnCellHovered);
            rendered.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;

            return SetProperties(grid);
        }

        /// <summary>
        /// The hands of the hovered cell in a popup, newest first.
        /// </summary>
        private void OnCellHovered(object sender, DrawnElementEventArgs e)
        {
            if (_context.IsHud && ConfigHudGeneral.I.DisablePopups)
                return;

            var cell = e.DrawnElement as PreflopDiagramCellDrawnElement;
            if (cell?.HandsIds == null || cell.HandsIds.Count == 0)
                return;

            var element = (UIElement)sender;
            PopupTreeHelper.CloseAllChildPopupsOfParentWindow(element);

            var handsList = HandListView.Create(cell.HandsIds.Select(x => HandIdViewProps.Create(x)
                    .Player(_data.Nickname)
                    .Player(FocusedPlayerProviderFactory.FromContext(_data, _context))
                    .Filter(_options.FilterId)
                    .NoteGroups(_context.NoteGroups)
                    .Build())
                .ToList()).RestrictHeight();

            var popupWindow = PopupWindow.CreateHandsListPopup(handsList);
            popupWindow.Title = cell.CellNmb.ToPreflopCellAbbr();
            PopupTreeHelper.SetGuid(element, popupWindow);
            PopupTreeHelper.SetParentElement(popupWindow, element);
            PopupTreeHelper.SetChildPopupWindow(element, popupWindow);
            PopupTreeHelper.SetParentDrawnElement(popupWindow, cell);
            var parentWindow = element.FindParentWindow();
            if (parentWindow != null)
                PopupTreeHelper.SetChildPopupWindow(parentWindow, popupWindow);

            popupWindow.ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse(true).ToPinOnRightClick().ToPinOnMoved(true);
            popupWindow.Show();
            MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, (s, args) => OnPopupWidnowMouseLeave(s, null));
        }

        /// <summary>
        /// Closes a hover popup the mouse has left, unless it is pinned.
        /// </summary>
        public static void OnPopupWidnowMouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Window)?.CloseIfNotPinned();
        }

        /// <summary>
        /// Same as OnPopupWidnowMouseLeave for the popups of a restricted (text) diagram.
        /// </summary>
        public static void OnPopupWindowMouseLeaveRestricted(object sender, MouseEventArgs e)
        {
            (sender as Window)?.CloseIfNotPinned();
        }
    }
}
