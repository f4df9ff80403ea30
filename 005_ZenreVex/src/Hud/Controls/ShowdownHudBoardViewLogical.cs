/*
 * Shows a table's board cards as a movable overlay and keeps the board overlays of other tables in
 * step when one is dragged. Each instance subscribes to the shared ShowdownBoardViewMoved event in
 * its constructor. A drag on its own view publishes the move, and every other instance with equal
 * HudDeltaParams applies it to its own view. OnBoardChanged stores a new board and flags
 * RequiresUpdate, and GetRootView builds the view from the stored board.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;
using static Common.MovingHelper;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Hud.Helpers;
using Color = System.Windows.Media.Color;
using Orientation = System.Windows.Controls.Orientation;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace ZenreVex.Hud.Controls
{
    public class ShowdownHudBoardViewLogical : FrameworkElementLogical
    {
        readonly HudDeltaParams _hudDeltaParams;

        string _board;

        public HudDeltaParams HudDeltaParams => _hudDeltaParams;

        readonly StatisticsViewContext _context;

        /// <summary>
        /// The board overlay of a table; it follows the moves of the board overlays of other
        /// tables with equal HudDeltaParams.
        /// </summary>
        public ShowdownHudBoardViewLogical(string board, StatisticsViewContext context, HudDeltaParams hudDeltaParams)
        {
            _board = board;
            _context = context;
            _hudDeltaParams = hudDeltaParams;
            EventAggregator.GetEvent<ShowdownBoardViewMoved>().Subscribe(OnShowdownBoradViewMoved);
        }

        #region Events handling

        public void OnBoardChanged(string board)
        {
            // A null board keeps the last one. An empty or blank string is stored and makes
            // GetRootView return null.
            if (board == null)
                return;

            _board = board;
            RequiresUpdate = true;
        }

        #endregion

        public override FrameworkElement GetRootView()
        {
            // With no board text nothing is drawn, so no view is built and no move handlers are
            // bound.
            if (!string.IsNullOrWhiteSpace(_board))
            {
                var root = CardsStringToViewConverter.Convert(_board)
                    .HideAfterLoaded(8000)
                    .WithMargin(4, 2, 4, 2)
                    .PackIntoBorder("#323232".ToBrush(), 3);

                HudMovingHelper.BindToMovingEvents(root, OnRootViewMoved);

                return SetProperties(root);
            }

            return null;
        }

        void OnRootViewMoved(object sender, MovedEventArgs e)
        {
            var rootView = (FrameworkElement) sender;

            Rect? rect = _context.TableHudManager?.GetTablePrescaleClientArea();

            // Moves are shared only when the table area is known and the view sits inside a Grid.
            if (!rect.HasValue || rootView.Parent is Grid == false)
                return;

            // The pixel delta is taken against this table's area, so receivers on tables of other
            // sizes can apply it through ShiftByRelativeDelta with their own area. A view dragged
            // out of its grid gets an extra shift that brings it back into sight.
            Point relativeSize = HudMovingHelper.GetDeltaRelativeSize(rect.Value, e.Delta);

            if (HudMovingHelper.IsOutParentGrid(rootView))
                relativeSize = relativeSize.Shift(HudMovingHelper.ShiftToVisibleArea(rootView, rect.Value));

            EventAggregator.GetEvent<ShowdownBoardViewMoved>().Publish(new ShowdownBoardViewMovedEventArgs
            {
                Delta = relativeSize,
                ViewLogical = this
            });
        }

        void OnShowdownBoradViewMoved(ShowdownBoardViewMovedEventArgs e)
        {
            if (RootView != null)
            {
                // The sender was already moved by the drag itself, so its own event is ignored.
                if (e.ViewLogical != this)
                {
                    HudDeltaParams otherDeltaParams = e.ViewLogical.HudDeltaParams;
                    if (otherDeltaParams.Equals(HudDeltaParams))
                    {
                        var rect = _context.TableHudManager?.GetTablePrescaleClientArea();

                        if (rect.HasValue)
                            HudMovingHelper.ShiftByRelativeDelta(RootView, rect.Value, e.Delta);
                    }
                }
            }
        }
    }
}
