/*
 * Creates popup windows for stat table cells. One kind is a per-stat popup whose view is preflop
 * or postflop, depending on the cell's filter. The other is an assigned popup, looked up by popup
 * profile id or else by stat page id. AssignPopupOnClick opens the assigned popup on a left click.
 * Each window is built by chaining extension methods that add moving, pinning, closing, and
 * opening the main popup on click.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public static class StatsTableCellPopupHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Window GetFilterStatPopupWindow(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
		{
			// Works on a clone so the popup flags set below do not change the caller's context.
			context = context.Clone();
			context.IsMainPopup = false;
			context.IsAssignedPopup = false;
			context.IsStatsPopup = true;

			// Returns null when there is no stat data or no filter, so callers must handle a null
			// window.
			if (data.StatData == null) return null;

			var filter = statCellContent.EntityId.GetFilter();
			if (filter == null) return null;

			if (filter.IsPreflopFilter())
			{
				// The +8 inner margin and the -8 outer margin around the scroll viewer offset each
				// other.
				return new PopupWithDescriptionWindow(new PreflopStatPopupView(statCellContent.EntityId, data, context).WithMargin(8, 8, 8, 8).PackedIntoDarkScrollViewer(false).WithMargin(-8, -8, -8, -8), filter.GetDescriptionView(false)).ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse().ToPinOnMoved().ToPinOnRightClick().ToOpenMainPopupOnClickWithoutMove(data.PlayerAliasKey, data.GameTypeOption, context, data.CurrentHand).ToCloseOnLeftClick();
			}
			return new PopupWithDescriptionWindow(new PostflopStatPopupView(statCellContent.EntityId, data, context).WithMargin(8, 8, 8, 8).PackedIntoDarkScrollViewer(false).WithMargin(-8, -8, -8, -8), filter?.GetDescriptionView(false)).ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse().ToPinOnMoved().ToPinOnRightClick().ToOpenMainPopupOnClickWithoutMove(data.PlayerAliasKey, data.GameTypeOption, context, data.CurrentHand).ToCloseOnLeftClick();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Window GetAssignedPopupWindow(int popupOnHoverId, StatisticsViewData data, StatisticsViewContext context)
		{
			PopupViewLogical popup;
			// The id is first tried as a popup profile id.
			var popupProfile = popupOnHoverId.GetEntity<PopupProfile>();

			popup = null;
			if (popupProfile?.Popup != null) popup = new PopupViewLogical(popupProfile.Popup, data, context);
			else
			{
				// Otherwise the id is looked up among the stat pages of all profiles' popups. The
				// first page with that id is wrapped in a single-page Popup.
				var statPage = Workflow.Get<Repository<PopupProfile>>().ListObjects.SelectMany(x => x.Popup?.StatPages ?? Enumerable.Empty<StatPage>()).FirstOrDefault(x => x.Id == popupOnHoverId);
				if (statPage != null) popup = new PopupViewLogical(new Popup(new[] { statPage }), data, context);
			}

			// Neither lookup matched, so no window is created.
			if (popup == null) return null;
			var popupWindow = new PopupWindow(0, 0).ToMoveWindowByLeftMouse().ToPinOnMouseClick(true);
			var borderLogical = new BorderLogical(popup);
			var frameworkElement = borderLogical.GetRootView();
			// The root view is linked to its logical owner in both directions before the popup is
			// initialized on it.
			ManualTreeHelper.SetLogicalView(frameworkElement, borderLogical);
			borderLogical.RootView = frameworkElement;
			popupWindow.Content = frameworkElement;
			ManualPopupHelper.InitializePopup(frameworkElement, borderLogical, popup, 0);
			// Enables note saving for this window and gives it a helper instance and the player's
			// alias key.
			SaveNotesInWindowHelper.SetEnabled(popupWindow, true);
			SaveNotesInWindowHelper.SetInstance(popupWindow, new SaveNotesInWindowHelper(popupWindow));
			SaveNotesInWindowHelper.SetPlayer(popupWindow, data.PlayerAliasKey);

			return popupWindow.ToOpenMainPopupOnClickWithoutMove(data.PlayerAliasKey, data.GameTypeOption, context, data.CurrentHand).ToCloseOnRightClick().ToCloseOnLeftClick();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AssignPopupOnClick(FrameworkElement el, int assignedPopupId, StatisticsViewData data, StatisticsViewContext context)
		{
			// The handler captures the context and data, so the HUD check runs at click time.
			el.MouseLeftButtonDown += (s, e) =>
			{
				// In the HUD, the DisablePopups setting suppresses the popup entirely.
				if (context.IsHud && ZenreVex.Config.ConfigHudGeneral.I.DisablePopups) return;

				// The null-conditional chain adds more behaviours on top of those from
				// GetAssignedPopupWindow. When no popup exists, nothing is shown.
				var window = GetAssignedPopupWindow(assignedPopupId, data, context)?.ToPinOnMouseClick(false).ToPinOnMoved(false).ToMoveByRightMouse().ToMoveWindowByLeftMouse().ToCloseOnRightClick().ToCloseOnLeftClick();
				if (window != null)
				{
					window.Show();
					// The click is marked handled only when a window was actually shown.
					e.Handled = true;
				}
			};
		}
	}
}
