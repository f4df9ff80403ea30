using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class BadgeCellContentViewLogical : FrameworkElementLogical
	{
		private readonly BadgeCellContent content;
		private static BadgesCache badgesCache = Workflow.Get<BadgesCache>();
		public bool IsVisible;
		private StatisticsViewContext Context;
		private readonly StatisticsViewData data;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnBadgeDeactivated()
		{
			// A rebuild is requested only on a real change, so repeated calls cost nothing.
			if (IsVisible)
			{
				IsVisible = false;
				RequiresUpdate = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnBadgeActivated()
		{
			if (!IsVisible)
			{
				IsVisible = true;
				RequiresUpdate = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			if (IsVisible)
			{
				var badgeView = new BadgeViewLogical(content.Badge)
				{
					DisplayTooltip = !content.IsPopupAssigned || content.AssignedPopupId == 0
				}.
				GetRootView();

				return this.SetProperties(badgeView);
			}

			// A hidden badge still yields a collapsed element so the cell always has a view.
			return new FrameworkElement()
			{
				Visibility = Visibility.Collapsed,
			};
		}
	}
}
