/*
 * Builds the hover popup for a postflop filter stat as a vertical stack: frequency, a postflop
 * diagram details grid, an optional "Bet Sizing" section, an optional "Boards" section, and the
 * final stats. The two optional sections work the same way. Each fills a five-column grid wrapped
 * in an expander that saves its open state in the popup config. Each row holds a title, the stat
 * with a postflop diagram shown on hover, a compact details grid, and the hero's next-action
 * split. The bet sizing rows are filtered by the sizing id and the board rows by the board group's
 * short id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ObteTia;

namespace ZenreVex.DataView
{
	public class PostflopStatPopupView : StatPopupView
	{
		/// <summary>
		/// Shared by every popup instance and used for the thin separators between bet sizing rows.
		/// </summary>
		public static System.Windows.Media.Brush SeparatorBrush = "#26ffffff".ToBrush();

		private readonly bool showResidualsAsProfitability;
		private readonly int heroHitsAllSizingsWithScreenerId;

		/// <summary>
		/// Frequency, the postflop diagram, the bet sizing and board group details and the final
		/// stats of a postflop filter.
		/// </summary>
		public PostflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context)
			: base(filterId, data, context)
		{
			// Everything below dereferences Data.StatData and Filter without further checks, so
			// this guard must run first; without them the popup keeps only what the base class
			// built.
			if (Data.StatData == null || Filter == null)
				return;

			// The order of these calls is the top-to-bottom order of the sections in the popup.
			AddFrequency();
			this.AddChild(CreatePostflopDetailsGrid()).WithMargin(top: 8);
			CreateBetSizingPostflopDetails();
			CreateBoardGroupPostflopDetails();
			AddFinalStats().WithMargin(top: 8);
		}

		private Grid AddActionProfitDetails(List<FilterGroup> weakPostflopFilterGroupIds, Func<PostflopDiagramDataProxy> getPostlopDiagramDataProxy, Func<Grid> createGrid, int betSizingsCount = 0)
		{
			return this.AddActionProfitDetails(weakPostflopFilterGroupIds, getPostlopDiagramDataProxy.Invoke(), createGrid.Invoke(), betSizingsCount);
		}

		private Grid AddActionProfitDetails(List<FilterGroup> weakPostflopFilterGroupIds, PostflopDiagramDataProxy getPostlopDiagramDataProxy, Grid createGrid, int betSizingsCount = 0)
		{
			int col = betSizingsCount;
			int col1 = betSizingsCount;

			var IMOs = weakPostflopFilterGroupIds.NotNull().Where(x => x.IsWeak == false);

			foreach (FilterGroup imo in IMOs)
			{
				var cellData = getPostlopDiagramDataProxy.GetCellDataProxy(imo.Id);
				if (cellData != null && cellData.ListHitedHandsIds.Any())
				{
					AddActionProfitDetail(imo.Abbreviation, cellData.ActionProfitAverage, createGrid, 0, col++);
				}
			}
			var strImo = weakPostflopFilterGroupIds.NotNull().Where(x => x.IsWeak);

			foreach (FilterGroup imo in strImo)
			{
				var cellData = getPostlopDiagramDataProxy.GetCellDataProxy(imo.Id);
				if (cellData != null && cellData.ListHitedHandsIds.Any())
				{
					AddActionProfitDetail(imo.Abbreviation, cellData.ActionProfitAverage, createGrid, 2, col1++);
				}
			}
			return createGrid;
		}

		private void CreateBetSizingPostflopDetails()
		{
			// The section is suppressed while feature switch 3020 is on.
			if (FeatureSwitches.IsOn(3020)) return;

			var betSizingOptions = Filter.GetBetSizingOptions();
			if (betSizingOptions.Count == 0) return;

			// Without any bet sizing data there is nothing to look up per option, so the section
			// is left out entirely.
			if (Data.StatData.BetSizingDataSet == null || Data.StatData.BetSizingDataSet.Datas.Length == 0){return;} 

			var grid = new Grid().AddColumns(5);

			var expanderAdded = false;
			var rowIndex = 0;
			var topSeparatorAdded = 0;
			var isFoldFilter = Filter.IsFoldFilter();
			for (var index = 0; index < betSizingOptions.Count; index++)
			{
				var op = betSizingOptions[index];
				var statValue = Data.StatData.BetSizingDataSet.GetStatValue(op.IdShort);

				// Options with zero cases are dropped, except for fold filters, which list every
				// option even when it is empty.
				if (statValue.Cases == 0 && !isFoldFilter) continue;

				//Adding the header
				if (!expanderAdded)
				{
					Children.Add(grid.PackedIntoExpander(GetHeaderTextBlock("Bet Sizing")).SaveExpansionState(ConfigPopupsOnStats.I, nameof(ConfigPopupsOnStats.IsBetSizingsExpanded)).WithMargin(0,8,0,0));
					expanderAdded = true;
				}
				// Upper line
				if (topSeparatorAdded != 0 && Context.IsRestrictionsApplied)
				{
					grid.AddRows(1);
					grid.AddChild(new Separator() { Height = 1, Background = SeparatorBrush }.WithMargin(0, 4, 0, 4), 0, rowIndex, columnSpan: 5);
					rowIndex++;
				}
				topSeparatorAdded++;

				//Adding a title
				grid.AddRows(1);
				grid.AddChild(TitleTextBlock(op.Description).AlignLeftCenter(),0,rowIndex);
				
				//Adding stat
				grid.AddChild(StatTextBlock(statValue.ValueString, statValue.Opps), 1, rowIndex).AlignLeftCenter().WithMargin(8, 0, 0, 0).WithPostflopDigramOnHover(Data.StatData.GetPostlopDiagramDataProxy(Filter, Data.IsOmaha, (x)=> x.BetSizingId == op.IdShort, !Context.IsRangeResearchReport, showResidualsAsProfitability),
				Context, new HandList.SingleFocusedPlayerProvider(Data.Player), Context.NoteGroups, heroHitsAllSizingsWithScreenerId, null);

				//Adding detailed addtional stat
				grid.AddChild(CreatePostflopDetailsGrid(false, op.IdShort, 0), 2, rowIndex).WithMargin(16, 0, 0, 0);

				// Holds the hero's response after this sizing; the FCR and BX columns appear only
				// when it exists and has opportunities.
				var betSizingEntity = Data.StatData.BetSizingDataSet.GetNexHerosAction(op.IdShort);

				if (betSizingEntity != null && betSizingEntity.HasOpps)
				{
					// The FCR cell takes its opportunity count from the fold value, and the BX
					// cell takes its count from the checks value.
					grid.AddChild(StatTextBlock("→ FCR", $"{betSizingEntity.HeroFoldsValue.ValueString}/{betSizingEntity.HeroCallsValue.ValueString}/{betSizingEntity.HeroRaisesValue.ValueString}", betSizingEntity.HeroFoldsValue.Opps), 3, rowIndex).WithMargin(8, 0, 0, 0);
					grid.AddChild(StatTextBlock("BX", $"{betSizingEntity.HeroBetsValue.ValueString}/{betSizingEntity.HeroChecksValue.ValueString}", betSizingEntity.HeroChecksValue.Opps), 4, rowIndex).WithMargin(16, 0, 0, 0);
				}
				rowIndex++;
			}
		}

		private void CreateBoardGroupPostflopDetails()
		{
			// Unlike the bet sizing section, this one appears only when feature switch 3024 is on.
			if (!FeatureSwitches.IsOn(3024)) return;

			var boardGroupIds = Filter.GetBoardGroupIds();
			if (boardGroupIds.Count == 0) return;

			var grid = new Grid().AddColumns(5);

			//Adding the header
			Children.Add(grid.PackedIntoExpander(GetHeaderTextBlock("Boards")).SaveExpansionState(ConfigPopupsOnStats.I, nameof(ConfigPopupsOnStats.IsBoardsExpanded)).WithMargin(0, 8, 0, 0));

			var rowIndex = 0;

			foreach (var boardGroupId in boardGroupIds)
			{
				// Ids that resolve to no FilterGroup entity are skipped without adding a row.
				var boardGroup = boardGroupId.GetEntity<FilterGroup>();
				if (boardGroup == null) continue;

				// Missing stat data is replaced by an empty instance so the checks below can skip
				// the row without a null test.
				var boardGroupStatData = Data.StatData.GetBoardGroupStatData(boardGroup.ShortId) ?? new BoardGroupStatData();
				var statValue = boardGroupStatData.StatValue;

				if (statValue.Value == null) continue;
				if (statValue.Cases == 0) continue;

				//Adding a title
				grid.AddRows(1);
				grid.AddChild(TitleTextBlock(boardGroup.Abbreviation).AlignLeftCenter(), 0, rowIndex);

				//Adding stat
				grid.AddChild(StatTextBlock(statValue.ValueString, statValue.Opps), 1, rowIndex).AlignLeftCenter().WithMargin(8, 0, 0, 0).WithPostflopDigramOnHover(Data.StatData.GetPostlopDiagramDataProxy(Filter, Data.IsOmaha, (x) => x.BoardGroupId == boardGroup.ShortId, !Context.IsRangeResearchReport, showResidualsAsProfitability),
				Context, new HandList.SingleFocusedPlayerProvider(Data.Player), Context.NoteGroups, heroHitsAllSizingsWithScreenerId, null);

				//Adding detailed addtional stat
				grid.AddChild(CreatePostflopDetailsGrid(false, 0, boardGroup.ShortId), 2, rowIndex).WithMargin(16, 0, 0, 0);

				// This follows the same FCR/BX layout as the bet sizing rows, but reads from the
				// board group's own stat data.
				var nextHerosActionsStatData = boardGroupStatData.NextHerosActionsStatData;
				if (nextHerosActionsStatData != null && nextHerosActionsStatData.HasOpps)
				{
					grid.AddChild(StatTextBlock("→ FCR", $"{nextHerosActionsStatData.HeroFoldsValue.ValueString}/{nextHerosActionsStatData.HeroCallsValue.ValueString}/{nextHerosActionsStatData.HeroRaisesValue.ValueString}", nextHerosActionsStatData.HeroFoldsValue.Opps), 3, rowIndex).WithMargin(8, 0, 0, 0);
					grid.AddChild(StatTextBlock("BX", $"{nextHerosActionsStatData.HeroBetsValue.ValueString}/{nextHerosActionsStatData.HeroChecksValue.ValueString}", nextHerosActionsStatData.HeroChecksValue.Opps), 4, rowIndex).WithMargin(16, 0, 0, 0);
				}

				rowIndex++;
			}
		}

		/// <summary>
		/// Callers pass either a bet sizing id or a board group id, leaving the other at 0; the
		/// constructor call passes neither.
		/// </summary>
		private FrameworkElement CreatePostflopDetailsGrid(bool additionalPopup = false, int betSizinId = 0, int boardGroupId = 0)
		{
			PostflopDiagramCellContent content = new PostflopDiagramCellContent
			{
				FilterId = this.FilterId
			};
			FrameworkElement gridDetails = new PostflopDiagramViewLogical(content, Data, Context, additionalPopup, betSizinId, boardGroupId).GetRootView();

			// The fixed width keeps the details column aligned across rows. Without restrictions,
			// the height is also fixed to a single 20-unit line.
			gridDetails.Width = 300.0;
			if (Context.IsRestrictionsApplied == false)
			{
				gridDetails.Height = 20.0;
			}
			return gridDetails;
		}
	}
}
