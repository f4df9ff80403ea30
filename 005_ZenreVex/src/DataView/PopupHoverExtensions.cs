using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Popups attached to elements of the stat popups.
    /// </summary>
    public static class PopupHoverExtensions
    {
        /// <summary>
        /// Hovering the element opens the preflop chart of the filter (of the bet sizing, when
        /// betSizingId is not 0).
        /// </summary>
        public static T WithPreflopDiagramOnHover<T>(this T el, PreflopDiagramOptions options, StatisticsViewData data,
            StatisticsViewContext context, bool isRestricted, int betSizingId = 0) where T : FrameworkElement
        {
            new PopupTreeController(el, () =>
            {
                if (context.IsHud && ConfigHudGeneral.I.DisablePopups)
                    return null;

                var diagram = new PreflopDiagramViewLogical(options, data, context, isRestricted, betSizingId).GetRootView();
                return PopupWindow.Create(diagram.PackIntoClippingBorder().WithMargin(8, 8, 8, 8))
                    .ToMoveWindowByLeftMouse().ToPinOnRightClick().ToCloseOnLeftClick();
            }, ConfigStatsPopupGeneral.HoverDelay(context.IsHud));

            return el;
        }

        /// <summary>
        /// Hovering the element opens the large postflop diagram of the data with the hands list.
        /// </summary>
        public static T WithPostflopDigramOnHover<T>(this T el, PostflopDiagramDataProxy data, StatisticsViewContext context,
            IFocusedPlayerProvider focusedPlayerProvider, List<NoteGroup> noteGroups, int filterId, IEnumerable<HandViewProps> hands)
            where T : FrameworkElement
        {
            new PopupTreeController(el, () =>
            {
                if (data == null || (context.IsHud && ConfigHudGeneral.I.DisablePopups))
                    return null;

                return PopupWindow.Create(new PostflopDiagramLargeView(data, focusedPlayerProvider, noteGroups, context, filterId, hands))
                    .ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse().ToPinOnRightClick().ToCloseOnLeftClick();
            }, ConfigStatsPopupGeneral.HoverDelay(context.IsHud));

            return el;
        }

        /// <summary>
        /// A left click on the window, without dragging it, opens the player's main popup.
        /// </summary>
        public static T ToOpenMainPopupOnClickWithoutMove<T>(this T window, PlayerAliasKey playerAliasKey, GameTypeOption gameTypeOption,
            StatisticsViewContext context, Hand currentHand) where T : Window
        {
            Point? pressedAt = null;
            window.PreviewMouseLeftButtonDown += (s, e) => pressedAt = e.GetPosition(window);
            window.PreviewMouseLeftButtonUp += (s, e) =>
            {
                if (pressedAt == null)
                    return;

                var delta = e.GetPosition(window) - pressedAt.Value;
                pressedAt = null;
                if (System.Math.Abs(delta.X) > SystemParameters.MinimumHorizontalDragDistance
                    || System.Math.Abs(delta.Y) > SystemParameters.MinimumVerticalDragDistance)
                    return;

                StatisticsPopupService.ShowMainPopup(playerAliasKey, gameTypeOption,
                    context.Clone(x => x.IsHud = false, x => x.IsAssignedPopup = false), currentHand);
            };

            return window;
        }
    }
}
