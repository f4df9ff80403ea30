/*
 * Decides whether one badge cell shows its badge, and builds the matching view. Visibility starts
 * from the badges cache for the player and game type. The activation and deactivation handlers
 * then flip it and set RequiresUpdate, so GetRootView builds the view again with the new state.
 */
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

		/// <summary>
		/// The badge shows while it is active for the player in the game type.
		/// </summary>
		public BadgeCellContentViewLogical(BadgeCellContent content, PlayerAliasKey playerAliasKey, GameTypeOption gameTypeOption,
			StatisticsViewContext context, StatisticsViewData data)
		{
			this.content = content;
			this.data = data;
			Context = context;
			VerticalAlignment = content.VerticalAlignment;
			HorizontalAlignment = content.HorizontalAlignment;
			// A missing badge or a missing cache leaves the cell hidden; a null game type option
			// is looked up as id 0.
			IsVisible = content.Badge != null && badgesCache != null && badgesCache.IsBadgeActive(content.Badge.Id, playerAliasKey, gameTypeOption?.Id ?? 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnBadgeDeactivated()
		{
			if (IsVisible)
			{
				IsVisible = false;
				// The flag is set only on a real change, so a repeated notice with the same state
				// causes no redraw.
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

			// A hidden cell still returns an element, collapsed so it takes up no layout space.
			return new FrameworkElement()
			{
				Visibility = Visibility.Collapsed,
			};
		}
	}
}
