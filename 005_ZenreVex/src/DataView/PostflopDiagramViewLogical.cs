/*
 * Builds and shows a postflop diagram for one filter. The constructor stores the filter context
 * and fills the cell list at once through UpdateData, which gets its data from
 * GetPostflowDiagramData using a per-hand predicate. GetRootView then returns one of two views: a
 * drawn diagram inside a clipping border, or, when restrictions are applied, a line of text made
 * of group abbreviations. Hovering a drawn cell or a text run queries the data again and opens a
 * popup window with hand lists. Each popup is registered with PopupTreeHelper against the hovered
 * element and its parent window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Controls.AttachedEvents;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ObteTia;

namespace ZenreVex.DataView
{
public class PostflopDiagramViewLogical : FrameworkElementLogical
{
	public const double MinWidthPerCell = 25.0;

	public const double MinHeightPerCell = 15.0;

	/// <summary>
	/// Static, so every instance passes the same cache to each PostflopDiagramViewRendered it
	/// creates.
	/// </summary>
	public static BrushCache PostflopDigramBrushCache = new BrushCache();

	private readonly PostflopDiagramCellContent DataProvider;

	private readonly StatisticsViewData StatsViewData;

	private readonly StatisticsViewContext StatsViewLoadedData;

	/// <summary>
	/// When true, the hand predicate keeps only hands played against the hero.
	/// </summary>
	private readonly bool IsRestricted;

	/// <summary>
	/// Zero means no bet-sizing filter; any other value must equal a hand's BetSizingId.
	/// </summary>
	private readonly int BetSizingFilter;

	/// <summary>
	/// Zero means no board-group filter; any other value must equal a hand's BoardGroupId.
	/// </summary>
	private readonly int BoardGroupFilter;

	/// <summary>
	/// Public and not set here; GetRootView copies it onto the rendered view.
	/// </summary>
	public double MinWidth;

	public double MinHeight;

	/// <summary>
	/// The same list instance is passed into every cell's constructor, so cells can see their
	/// siblings.
	/// </summary>
	public List<PostflopDiagramCellRenderData> Cells;

	public bool ShowWeakHandsPercent;

	/// <summary>
	/// Rounded percent of all hands that fall in weak filter groups; computed only when
	/// ShowWeakHandsPercent is true.
	/// </summary>
	public int WeakHandsPercent;

	private readonly bool DetectHeroBasedOnFilter;

	private readonly Brush bracketsBrush;

	public PostflopDiagramViewLogical(PostflopDiagramCellContent dataProvider, StatisticsViewData statsViewData, StatisticsViewContext statsViewLoadedData,
		bool isRestricted, int betSizingFilter = 0, int boardGroupFilter = 0)
	{
		DataProvider = dataProvider;
		StatsViewData = statsViewData;
		StatsViewLoadedData = statsViewLoadedData;
		IsRestricted = isRestricted;
		BetSizingFilter = betSizingFilter;
		BoardGroupFilter = boardGroupFilter;
		// Set from the range research flag and passed through unchanged to the data query.
		DetectHeroBasedOnFilter = statsViewLoadedData.IsRangeResearchReport;
		bracketsBrush = "#80FFFFFF".ToBrush();
		Cells = new List<PostflopDiagramCellRenderData>();
		// Fills Cells at construction; when there is no data, Cells stays empty and GetRootView
		// collapses the diagram.
		UpdateData();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateCells()
	{
		// UpdateData only appends, so the list must be cleared first or cells would be duplicated.
		Cells.Clear();
		UpdateData();
		RequiresUpdate = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateData()
	{
		PostflopDiagramDataProxy hg = GetPostflowDiagramData(DataProvider.FilterId);
		// Returns before the weak-hands settings are read, so they keep their current values
		// (false and 0 on a fresh instance).
		if (hg == null || hg.TotalHands == 0)
		{
			return;
		}
		// Only groups with at least one hit hand get a cell.
		foreach (PostflopDiagramCellDataProxy item in from cd in hg.ListCellDataProxies
			where cd.HitedHandsCount > 0
			select cd)
		{
			Cells.Add(new PostflopDiagramCellRenderData(DataProvider, item, hg, Cells));
		}
		// Personal options take precedence over the global diagram config.
		ShowWeakHandsPercent = (DataProvider.IsOptionsPersonal() ? DataProvider.ShowWeakHandsPercent : ConfigPostflopDiagram.I.ShowWeakHandsPercent);
		if (ShowWeakHandsPercent)
		{
			// Example: weak groups hold 30 hits out of 120 total hands, so 30 × 100 / 120 = 25.
			// TotalHands is known to be nonzero here because of the early return.
			WeakHandsPercent = (int)Math.Round((double)(from c in hg.ListCellDataProxies
				where c.FilterGroup.IsWeak
				select c).Sum((PostflopDiagramCellDataProxy c) => c.HitedHandsCount) * 100.0 / (double)hg.TotalHands);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private PostflopDiagramDataProxy GetPostflowDiagramData(int filterId)
	{
		// If the id resolves to no Filter entity, the range research custom filter is used
		// instead.
		Filter customFilter = filterId.GetEntity<Filter>() ?? StatsViewLoadedData.RangeResearchReportCustomFilter;
		if (customFilter == null || StatsViewData.StatData == null)
		{
			return null;
		}
		// Rejects a hand when restricted and the hand is not vs hero, or is vs a different hero
		// while HeroId is nonzero. It also rejects a bet-size mismatch. Example: BetSizingFilter 3
		// and a hand with BetSizingId 2 gives false. After that, only the board-group check
		// remains.
		Func<PostflopCellHandData, bool> heroFilter = delegate(PostflopCellHandData h)
		{
			if (IsRestricted && (!h.VsHero || StatsViewLoadedData.HeroId != 0 && h.HeroId != StatsViewLoadedData.HeroId) || BetSizingFilter != 0 && h.BetSizingId != BetSizingFilter)
			{
				return false;
			}
			return (BoardGroupFilter != 0) ? (h.BoardGroupId == BoardGroupFilter) : true;
		};
		return StatsViewData.StatData.GetPostlopDiagramDataProxy(customFilter, StatsViewData.IsOmaha, heroFilter, !StatsViewLoadedData.IsRangeResearchReport, DetectHeroBasedOnFilter);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FrameworkElement UpdateRootView(FrameworkElement rootView)
	{
		// The passed view is ignored; a new root is always built.
		return GetRootView();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FrameworkElement GetRootView()
	{
		if (StatsViewLoadedData.IsRestrictionsApplied)
		{
			return GetRootViewRestricted();
		}
		PostflopDiagramViewRendered postflopDiagramViewRendered = this.SetProperties(new PostflopDiagramViewRendered(this, PostflopDigramBrushCache));
		postflopDiagramViewRendered.MinHeight = MinHeight;
		postflopDiagramViewRendered.MinWidth = MinWidth;
		// A horizontal diagram with no minimum height gets a fixed 16-pixel height so it does not
		// render at zero height.
		if (!DataProvider.IsVertical && MinHeight.IsAlmostZero())
		{
			postflopDiagramViewRendered.Height = 16.0;
		}
		ClippingBorder border = new ClippingBorder();
		border.CornerRadius = new CornerRadius(3.0);
		border.Child = postflopDiagramViewRendered;
		// Hidden when no cell has any hands, including when Cells is empty.
		if (Cells.Count == 0 || !Cells.Any((PostflopDiagramCellRenderData x) => x.HandsCount > 0))
		{
			border.Visibility = Visibility.Collapsed;
		}
		// Enables drawn-element hit testing, so hovering a cell calls OnMouseMove with that cell
		// as the DrawnElement.
		DrawnElementMouseEvents.SetEnabled(postflopDiagramViewRendered, true);
		DrawnElementMouseEvents.AddMouseHoverDrawnElementHandler(postflopDiagramViewRendered, OnMouseMove);
		postflopDiagramViewRendered.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
		return border;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private FrameworkElement GetRootViewRestricted()
	{
		TextBlock tb = new TextBlock
		{
			FontSize = 12.0,
			Foreground = ConfigPostflopDiagram.RestrictedDiagramTextForegound,
			TextWrapping = TextWrapping.Wrap,
			VerticalAlignment = VerticalAlignment.Center
		};
		// Each cell becomes a run tagged with its FilterGroupId, with " / " between runs. Example:
		// three cells with 50 hands total read "A / B / C (50)".
		for (int i = 0; i < Cells.Count; i++)
		{
			PostflopDiagramCellRenderData cell = Cells[i];
			if (i != 0)
			{
				tb.Inlines.Add(new Run(" / ")
				{
					Foreground = bracketsBrush
				});
			}
			Run run = new Run(cell.FilterGroup.Abbreviation)
			{
				Tag = cell.FilterGroupId
			};
			MouseHovering.SetEnable(run, true);
			MouseHovering.AddMouseHoverHandler(run, OnHandListPopupMouseOverRestricted);
			MouseHovering.SetDelayMs(run, ConfigStatsPopupGeneral.HoverDelay(StatsViewLoadedData.IsHud));
			// Hovering makes the run bold, so leaving it restores normal weight before the shared
			// leave handling runs.
			run.MouseLeave += delegate(object s, MouseEventArgs e)
			{
				run.FontWeight = FontWeights.Normal;
				PopupTreeHelper.OnMousLeaveRootElement(s, e);
			};
			tb.Inlines.Add(run);
		}
		// Leaving the whole text block resets every run, in case a run missed its own leave event.
		tb.MouseLeave += delegate
		{
			tb.Inlines.OfType<Run>().ForEach(delegate(Run x)
			{
				x.FontWeight = FontWeights.Normal;
			});
		};
		int totalHands = Cells.Sum((PostflopDiagramCellRenderData x) => x.HandsCount);
		if (totalHands > 0)
		{
			// Tag 0 marks the total; the hover handler treats 0 as a request for all hands.
			Run totalRun = new Run($" ({totalHands})")
			{
				Tag = 0
			};
			MouseHovering.SetEnable(totalRun, true);
			MouseHovering.AddMouseHoverHandler(totalRun, OnHandListPopupMouseOverRestricted);
			MouseHovering.SetDelayMs(totalRun, ConfigStatsPopupGeneral.HoverDelay(StatsViewLoadedData.IsHud));
			totalRun.MouseLeave += delegate(object s, MouseEventArgs e)
			{
				totalRun.FontWeight = FontWeights.Normal;
				PopupTreeHelper.OnMousLeaveRootElement(s, e);
			};
			tb.Inlines.Add(totalRun);
		}
		return tb;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnHandListPopupMouseOverRestricted(object sender, RoutedEventArgs e)
	{
		// This handler is attached only to Run elements, so the cast holds.
		Run run = (Run)sender;
		run.FontWeight = FontWeights.Bold;
		PopupTreeHelper.CloseAllChildPopupsOfParentWindow(run);
		// Tag holds a boxed int set when the run was built.
		int filterGroupId = (int)run.Tag;
		// The data is queried again on each hover rather than taken from Cells. Restricted popups
		// list hand ids, either for every group or for the one tagged group.
		PopupWindow popupWindow = ShowPopupWindow(filterGroupId == 0 ? PopupWindow.CreateHandsListPopup(HandListView.Create(GetPostflopHandListViewPropsRestricted(GetPostflowDiagramData(DataProvider.FilterId)).ToList()).RestrictHeight()) : PopupWindow.CreateHandsListPopup(HandListView.Create(GetHandsGroupItemsRestricted(GetPostflowDiagramData(DataProvider.FilterId), filterGroupId).ToList()).RestrictHeight()));
		// Falls back to a null title if the group id resolves to no entity.
		popupWindow.Title = ((filterGroupId != 0) ? filterGroupId.GetEntity<FilterGroup>()?.Abbreviation : "all hands");
		// These links let a later CloseAllChildPopupsOfParentWindow call find and close this popup
		// from the run or its window.
		PopupTreeHelper.SetGuid(run, popupWindow);
		PopupTreeHelper.SetParentElement(popupWindow, run);
		PopupTreeHelper.SetChildPopupWindow(run, popupWindow);
		Window parentWindow = run.FindParentWindow();
		if (parentWindow != null)
		{
			PopupTreeHelper.SetChildPopupWindow(parentWindow, popupWindow);
		}
		popupWindow.Show();
		// Closing on delayed mouse leave is handed off to the preflop diagram's restricted
		// handler.
		MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, delegate(object s, RoutedEventArgs args)
		{
			PreflopDiagramViewLogical.OnPopupWindowMouseLeaveRestricted(s, null);
		});
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnMouseMove(object sender, DrawnElementEventArgs e)
	{
		UIElement element = (UIElement)sender;
		// In a HUD, the config can turn hover popups off entirely.
		if (StatsViewLoadedData.IsHud && ConfigHudGeneral.I.DisablePopups)
		{
			return;
		}
		// The hovered DrawnElement is the cell render data whose group drives the hand list.
		PostflopDiagramCellRenderData cell = e.DrawnElement.Cast<PostflopDiagramCellRenderData>();
		PostflopDiagramDataProxy filledData = GetPostflowDiagramData(DataProvider.FilterId);
		PopupTreeHelper.CloseAllChildPopupsOfParentWindow(element);
		PopupWindow popupWindow = ShowPopupWindow(new PopupWindow(5.0, 5.0)
		{
			EnableRootScrollViewer = false,
			Content = new PostflopDiagramLargeView(filledData, FocusedPlayerProviderFactory.FromContext(StatsViewData, StatsViewLoadedData), StatsViewLoadedData.NoteGroups, StatsViewLoadedData, DataProvider.FilterId, GetHandsGroupItems(filledData, cell.FilterGroupId))
		});
		PopupTreeHelper.SetGuid(element, popupWindow);
		PopupTreeHelper.SetParentElement(popupWindow, element);
		PopupTreeHelper.SetChildPopupWindow(element, popupWindow);
		PopupTreeHelper.SetParentDrawnElement(popupWindow, e.DrawnElement);
		Window parentWindow = element.FindParentWindow();
		if (parentWindow != null)
		{
			PopupTreeHelper.SetChildPopupWindow(parentWindow, popupWindow);
		}
		popupWindow.Show();
		MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, delegate(object s, RoutedEventArgs args)
		{
			PreflopDiagramViewLogical.OnPopupWidnowMouseLeave(s, null);
		});
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private PopupWindow ShowPopupWindow(PopupWindow popupWindow)
	{
		// Limits the height to the screen's working area and lets the user drag with the left
		// mouse. The popup is pinned by a right click or by moving it, and a left click closes it.
		popupWindow.ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse(true).ToPinOnRightClick()
			.ToPinOnMoved(true)
			.ToCloseOnLeftClick(true, null);
		return popupWindow;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private IEnumerable<HandViewProps> GetHandsGroupItems(PostflopDiagramDataProxy filledData, int filterGroupId)
	{
		// Full hand objects for one group. The player name is the hand's configured hero in hero
		// statistics mode; otherwise it is the viewed player's nickname.
		return from hg in filledData.GetHandsForGroup(filterGroupId)
			select HandViewProps.Create(hg.Hand).Player(StatsViewLoadedData.IsHerosStatisticsMode ? hg.Hand.HeroPlayerByConfig?.Nickname : StatsViewData.Nickname).Player(FocusedPlayerProviderFactory.FromContext(StatsViewData, StatsViewLoadedData)).Group(hg.Group)
			.NoteGroups(StatsViewLoadedData.NoteGroups)
			.Build();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private IEnumerable<HandIdViewProps> GetHandsGroupItemsRestricted(PostflopDiagramDataProxy filledData, int filterGroupId)
	{
		// Id-only version for restricted views. In hero statistics mode the nickname and alias are
		// null, and the player is resolved from the focused-player provider and, for range
		// research, from the filter.
		return from hg in filledData.GetHandsIdsForGroup(filterGroupId)
			select HandIdViewProps.Create(hg.HandId).Player(StatsViewLoadedData.IsHerosStatisticsMode ? null : StatsViewData.Nickname).Player(StatsViewLoadedData.IsHerosStatisticsMode ? ((PlayerAliasKey?)null) : ((PlayerAliasKey?)StatsViewData.PlayerAliasKey))
			.Player(FocusedPlayerProviderFactory.FromContext(StatsViewData, StatsViewLoadedData))
			.DetectPlayerBasedOnFilter(StatsViewLoadedData.IsRangeResearchReport)
			.Filter(DataProvider.FilterId)
			.CustomFilter(StatsViewLoadedData.RangeResearchReportCustomFilter)
			.Group(hg.Group)
			.NoteGroups(StatsViewLoadedData.NoteGroups)
			.Build();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private IEnumerable<HandViewProps> GetPostflopHandListViewProps(PostflopDiagramDataProxy filledData)
	{
		// Same as the per-group list, but covers every group's hands at once.
		return from h in filledData.GetAllHandsGrouped()
			select HandViewProps.Create(h.Hand).Player(StatsViewLoadedData.IsHerosStatisticsMode ? h.Hand.HeroPlayerByConfig?.Nickname : StatsViewData.Nickname).Group(h.Group)
			.NoteGroups(StatsViewLoadedData.NoteGroups)
			.Build();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private IEnumerable<HandIdViewProps> GetPostflopHandListViewPropsRestricted(PostflopDiagramDataProxy filledData)
	{
		return from h in filledData.GetAllHandsIdsGrouped()
			select HandIdViewProps.Create(h.HandId).Player(StatsViewLoadedData.IsHerosStatisticsMode ? null : StatsViewData.Nickname).Player(StatsViewLoadedData.IsHerosStatisticsMode ? ((PlayerAliasKey?)null) : ((PlayerAliasKey?)StatsViewData.PlayerAliasKey))
			.Player(FocusedPlayerProviderFactory.FromContext(StatsViewData, StatsViewLoadedData))
			.DetectPlayerBasedOnFilter(StatsViewLoadedData.IsRangeResearchReport)
			.Filter(DataProvider.FilterId)
			.CustomFilter(StatsViewLoadedData.RangeResearchReportCustomFilter)
			.Group(h.Group)
			.NoteGroups(StatsViewLoadedData.NoteGroups)
			.Build();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		Filter entity = DataProvider.FilterId.GetEntity<Filter>();
		// Example: no filter entity and cell percents 40 and 60 give "PD[null][40 60]"; the
		// trailing space from the last cell is removed.
		return $"PD[{(entity?.Name ?? "null")}][{Cells.AggregateToStr((PostflopDiagramCellRenderData x) => x.Percents.ToString() + " ", null).CutLastChar()}]";
	}
}
}
