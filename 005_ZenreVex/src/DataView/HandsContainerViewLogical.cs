/*
 * Shows the list of hands that a filter hit for a player, limited to DefaultMaxSize. GetRootView
 * builds the whole list from preflop or postflop diagram data. Later, OnFilterStatDataChanged
 * queues the newest hand id and sets RequiresUpdate. UpdateRootView then loads the queued hands
 * from the database, inserts them at the top of the existing list and clears the queue. Both paths
 * pass each hand through a SetProps overload that attaches the player, the alias focus, the filter
 * and the note groups.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	public class HandsContainerViewLogical : FrameworkElementLogical
	{
		private readonly StatisticsViewData statisticsData;
		private readonly StatisticsViewContext context;
		private readonly Size maxSize;
		private readonly Filter filter;
		private readonly bool isPreflop;
		private readonly bool? handsSelection;
		private readonly List<int> pendingHandIds;
		private const int HandsLimit = 500;

		public static readonly Size DefaultMaxSize = new Size(600, 400);

		/// <summary>
		/// Hands of the player hit by the filter; handsSelection picks raise (true) or call (false)
		/// hands of a preflop filter, null takes both.
		/// </summary>
		public HandsContainerViewLogical(StatisticsViewData statisticsData, StatisticsViewContext context, Filter filter, bool? handsSelection)
		{
			// When a filter is given but no stat data is attached, a clone is given the game
			// type's stat data for that filter id.
			this.statisticsData = filter != null && statisticsData.StatData == null
				? statisticsData.Clone().WithStatData(statisticsData.GameTypeStatData?.GetStatData(filter.Id))
				: statisticsData;
			this.context = context;
			this.filter = filter;
			this.handsSelection = handsSelection;
			maxSize = DefaultMaxSize;
			isPreflop = filter != null && filter.IsPreflopFilter();
			pendingHandIds = new List<int>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnFilterStatDataChanged()
		{
			// Without a filter there is no diagram data to read, and nothing is queued or flagged
			// here.
			if (filter == null)
			{
				return;
			}

			// Only the most recent hand id is queued; an empty present list gives null.
			int? s = filter.IsPreflopFilter() ? statisticsData.StatData?.PreflopDiagramData?.PreflopCellDatas?.Select(x => (int?) x.HandId).LastOrDefault() : statisticsData.StatData?.PostflopDiagramData?.HandsIds?.Select(x => (int?) x.HandId).LastOrDefault();

			if (s == null)
			{
				return;
			}

			pendingHandIds.Add(s.Value);
			RequiresUpdate = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			var rootViewCast = (HandListView) rootView;
			var handList = (HandViewsLazyCollection) rootViewCast.DataContext;

			// Ids already shown in the list are skipped. Each loaded hand is inserted at index 0,
			// so the newest hands appear first.
			foreach (var hand in HandsFromDatabaseProvider.ToHandsFromDatabase(pendingHandIds.Where(x => !handList.Any(y => y.Hand.IdInDatabase == x)), true, true))
			{
				// A postflop hand takes the filter group of the last stat entry with its hand id.
				// A preflop hand gets no group.
				var group = filter.IsPreflopFilter() ? null : statisticsData.StatData?.PostflopDiagramData.HandsIds?.Last(x => x.HandId == hand.IdInDatabase).FilterGroupId.Cast<int>().GetEntity<FilterGroup>();
				handList.Insert(0, new HandViewPropsBuilder(hand).Player(FocusedPlayerProviderFactory.FromContext(statisticsData, context)).Group(group).Build().WithReplayerHandListProvider(handList));
			}

			// Emptying the queue after the inserts keeps the next update from handling the same
			// ids again.
			pendingHandIds.Clear();

			return rootView;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			HandListView view = null;

			if (statisticsData.StatData != null &&
				filter != null)
			{
				if (isPreflop)
				{
					if (statisticsData.StatData.PreflopDiagramData != null)
					{
						// Preflop ids come from the diagram according to handsSelection, and each
						// hand's builder is finished by the builder overload of SetProps.
						var handsIds = statisticsData.StatData?.PreflopDiagramData.GetHandsIdsAll(handsSelection);
						var handsProps = HandIdViewProps.FromHandIds(handsIds, SetProps);

						view = HandListView.Create(handsProps);
					}
				}
				else if (statisticsData.StatData.PostflopDiagramData?.HandsIds != null)
				{
					// Duplicate hand ids are dropped, so each postflop hand appears once before
					// its props are built.
					view = HandListView.Create(statisticsData.StatData.PostflopDiagramData.HandsIds.DistinctBy(x => x.HandId, x => x.HandId).
						Select(SetProps).
						ToList());
				}
			}

			// With no stat data, no filter or no diagram data, an empty list view is returned; it
			// still gets the properties and size limits.
			var result = this.SetProperties(view ?? new HandListView());
			result.MaxWidth = maxSize.Width;
			result.MaxHeight = maxSize.Height;

			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private HandIdViewPropsBuilder SetProps(HandIdViewPropsBuilder a)
		{
			// The nickname is set first. After that, an alias-key focus provider is passed only
			// when the key is an alias, and null is passed otherwise.
			return a.Player(statisticsData.Player.Nickname).
					Player(statisticsData.PlayerAliasKey.IsAlias ? new PlayerAliasKeyFocusedPlayerProvider(statisticsData.PlayerAliasKey) : null).
					DetectPlayerBasedOnFilter(context.IsRangeResearchReport).
					Filter(filter.Id).
					NoteGroups(context.NoteGroups);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private HandIdViewProps SetProps(PostflopCellHandData a)
		{
			// This mirrors the builder overload, but it starts from a bare hand id, adds the
			// entry's filter group and finishes with Build.
			return new HandIdViewPropsBuilder(a.HandId).Player(statisticsData.Nickname).
					Player(statisticsData.PlayerAliasKey.IsAlias ? new PlayerAliasKeyFocusedPlayerProvider(statisticsData.PlayerAliasKey) : null).
					DetectPlayerBasedOnFilter(context.IsRangeResearchReport).
					Group(a.FilterGroupId.GetFilterGroupLongId().GetEntity<FilterGroup>()).
					NoteGroups(context.NoteGroups).
					Filter(filter.Id).
					Build();
		}
	}
}
