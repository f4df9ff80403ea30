/*
 * Shows one seat's shown-down cards as a movable overlay, with the all-in equity when it is known
 * and the nickname as a tooltip, and moves it together with matching overlays on other tables. The
 * constructor subscribes each instance to the shared ShowdownSeatViewMoved event. Dragging a view
 * publishes the move, and every other instance with equal HudDeltaParams shifts its own view by
 * it. OnShowdownSeatHudInfoChanged replaces the stored info for this seat and flags
 * RequiresUpdate, and GetRootView builds the view from the stored info.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using static Common.MovingHelper;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Helpers;
using ZenreVex.Poker;
using Brushes = System.Windows.Media.Brushes;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace ZenreVex.Hud.Controls
{
    public class ShowdownHudSeatViewLogical : FrameworkElementLogical
    {
        public int SeatNmb { get; }

        public readonly HudDeltaParams HudDeltaParams;

        readonly StatisticsViewContext _context;

        ShowdownSeatHudInfo _showdownSeatHudInfo;

        /// <summary>
        /// The overlay of the shown cards of one seat; it follows the moves of the seat overlays of
        /// other tables with equal HudDeltaParams.
        /// </summary>
        public ShowdownHudSeatViewLogical(int seatNmb, StatisticsViewContext context, HudDeltaParams hudDeltaParams, ShowdownSeatHudInfo info)
        {
            SeatNmb = seatNmb;
            _context = context;
            HudDeltaParams = hudDeltaParams;
            _showdownSeatHudInfo = info;
            EventAggregator.GetEvent<ShowdownSeatViewMoved>().Subscribe(OnShowdownSeatViewMoved);
        }

        #region Events handling

        public void OnShowdownSeatHudInfoChanged(ShowdownSeatHudInfo info)
        {
            // Infos for other seats are ignored, so each seat view keeps only its own seat's data.
            if (info.SeatNmb == SeatNmb)
            {
                _showdownSeatHudInfo = info;
                RequiresUpdate = true;
            }
        }

        #endregion

        public override FrameworkElement GetRootView()
        {
            StackPanel stackPanel = null;
            Border root = null;
            double? allinEquity = null;

            IPocketCards cardsLogical = _showdownSeatHudInfo?.Cards;

            // Without pocket cards nothing is shown, so no view is built and no move handlers are
            // bound.
            if (cardsLogical == null)
                return null;

            stackPanel = new StackPanel()
                .WithChildren(CardsStringToViewConverter.Convert(_showdownSeatHudInfo.Cards.AbbreviationAhJs)
                    .PackIntoBorder("#323232".ToBrush(), 3)
                    .WithPadding(4));

            allinEquity = _showdownSeatHudInfo.AllinEquity;

            // The equity line is added under the cards only when a value exists, passed through
            // Rounded(0) and followed by a percent sign.
            if (allinEquity.HasValue)
            {
                StackPanel panel = stackPanel;
                panel.AddChild(new TextBlock
                    {
                        Text = string.Format("{0}%", _showdownSeatHudInfo.AllinEquity.Value.Rounded(0)),
                        Foreground = Brushes.White,
                        FontSize = 13
                    }
                    .AlignToCenter());
            }

            root = stackPanel
                .PackIntoBorder("#323232".ToBrush(), 0.7)
                .WithPadding(4);

            // The handlers are bound to the outer border, the same element that is returned and
            // shifted as a whole.
            HudMovingHelper.BindToMovingEvents(root, OnRootViewMoved);
            root.ToolTip = _showdownSeatHudInfo.Nickname;

            // Unlike the board overlay, HideAfterLoaded is applied here to the result of
            // SetProperties rather than to the cards before packing.
            return SetProperties(root)
                .HideAfterLoaded(8000);
        }

        void OnRootViewMoved(object sender, MovedEventArgs e)
        {
            var rootView = (FrameworkElement) sender;

            Rect? rect = _context.TableHudManager?.GetTablePrescaleClientArea();

            // Only views hosted in a Grid, on a table with a known area, share their moves.
            if (!rect.HasValue || rootView.Parent is Grid == false)
                return;

            // The delta is taken against this table's area, and receivers apply it with their own
            // table's area in ShiftByRelativeDelta. An extra shift is added when the view has left
            // its grid, so that it returns to the visible area.
            Point relativeSize = HudMovingHelper.GetDeltaRelativeSize(rect.Value, e.Delta);

            if (HudMovingHelper.IsOutParentGrid(rootView))
                relativeSize = relativeSize.Shift(HudMovingHelper.ShiftToVisibleArea(rootView, rect.Value));

            EventAggregator.GetEvent<ShowdownSeatViewMoved>().Publish(new ShowdownSeatViewMovedEventArgs
            {
                Delta = relativeSize,
                ViewLogical = this
            });
        }

        void OnShowdownSeatViewMoved(ShowdownSeatViewMovedEventArgs e)
        {
            if (RootView != null)
            {
                // The dragged view has already moved, so its own event is skipped. Other seat
                // views are matched by HudDeltaParams alone, not by SeatNmb.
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
