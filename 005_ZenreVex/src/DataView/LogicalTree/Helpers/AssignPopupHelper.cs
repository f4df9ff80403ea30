/*
 * Attaches an assigned statistics popup to a UI element when the source reports one with a nonzero
 * id. Depending on the general popup config, the popup opens either on mouse click or through a
 * PopupTreeController whose hover delay depends on whether the root context is a HUD. Both paths
 * pass a clone of the root context with IsHud cleared and IsAssignedPopup set, so the popup is not
 * itself treated as a HUD.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.DataView.LogicalTree.Helpers
{
    public class AssignPopupHelper : IAssignPopupHelper
    {
        private readonly IPopupAssignable _iPopupAssignable;

        private readonly StatisticsViewData _data;

        private readonly StatisticsViewContext _rootControlViewContext;

        public AssignPopupHelper(IPopupAssignable iPopupAssignable, StatisticsViewData data, StatisticsViewContext rootControlViewContext)
        {
            _iPopupAssignable = iPopupAssignable;
            _data = data;
            _rootControlViewContext = rootControlViewContext;
        }

        public void AssignPopup(System.Windows.FrameworkElement element)
        {
            // Both the assigned flag and a nonzero id are needed; otherwise the element is left
            // unchanged.
            if (_iPopupAssignable.IsPopupAssigned && _iPopupAssignable.AssignedPopupId != 0)
            {
                if (ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
                {
                    StatsTableCellPopupHelper.AssignPopupOnClick(
                        element, 
                        _iPopupAssignable.AssignedPopupId, 
                        _data,
                        _rootControlViewContext.Clone(
                            x => x.IsHud = false,
                            x => x.IsAssignedPopup = true));
                }else
                {
                    // The window is passed as a callback rather than built here, so
                    // GetPopupWindow's checks run each time the controller calls it.
                    new PopupTreeController(element, () => GetPopupWindow(), ConfigStatsPopupGeneral.HoverDelay(_rootControlViewContext.IsHud));
                }
            }
        }

        private System.Windows.Window GetPopupWindow()
        {
            // Returning null suppresses the popup for HUD roots when the HUD config disables
            // popups. The click path above does not make this check.
            if (_rootControlViewContext.IsHud && ConfigHudGeneral.I.DisablePopups)
            {
                return null;
            }

            return StatsTableCellPopupHelper.GetAssignedPopupWindow(_iPopupAssignable.AssignedPopupId, _data, _rootControlViewContext.Clone(
                            x => x.IsHud = false,
                            x => x.IsAssignedPopup = true));

        }
    }
}
