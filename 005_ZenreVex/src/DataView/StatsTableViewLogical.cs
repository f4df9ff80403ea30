/*
 * Builds a grid-shaped logical view of a stats table and keeps the set of visible cells in step
 * with the player's state. The constructor sizes one auto row and one auto column for each row and
 * column of the table. It filters cells by their display options, then passes the rest to
 * ProcessCellsToShow, whose table rules decide which default-content cells stay. Each shown cell
 * is wrapped in a BorderLogical and stored in ShownCells, and hidden cells wait in NotShownCells.
 * OnDynamicDisplayDataChanged and OnPlayerFolded move cells between these two collections and set
 * RequiresUpdate when children change. The root view is a plain Grid, a StackingGrid, or a Grid
 * inside a ClippingBorder, and the child add, remove and enumerate overrides unwrap that border.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.LogicalTree.Helpers;
using ZenreVex.Model;
using ZenreVex.Model.Interfaces;
using ZenreVex.ParseAndProcess;
using ZenreVex.Telemetry;
using ObteTia;

namespace ZenreVex.DataView
{
	public class StatsTableViewLogical : GridLogical
	{
		/// <summary>
		/// Shared by every content view this class creates, and by the display-option checks.
		/// </summary>
		private readonly StatisticsViewData data;
		private readonly StatisticsViewContext context;

		private StatsTable statTable;

		public StatsTable StatTable
        {
			get { return statTable; }
			set { statTable = value; }
        }


		/// <summary>
		/// Applied as column and row minimums by GetRootView, but only outside the HUD.
		/// </summary>
		public const double MinColumnWidth = 15;
		public const double MinRowHeight = 10;

		/// <summary>
		/// Maps each visible cell to its bordered view. AddStatTableCellView refuses a key that is
		/// already present, so a cell has at most one view.
		/// </summary>
		public Dictionary<StatsTableCell, FrameworkElementLogical> ShownCells;

		/// <summary>
		/// Holds cells held back by display options, by the table rules or by a fold in the
		/// replayer. OnDynamicDisplayDataChanged can bring them back.
		/// </summary>
		public List<StatsTableCell> NotShownCells;

		/// <summary>
		/// Set by OnPlayerFolded when it removes at least one cell, and cleared by
		/// OnPlayerFoldRollback.
		/// </summary>
		public bool		HasRemovedCellsDueToPlayerFold {get; private set;} = false;

		/// <summary>
		/// One child per cell to show: cells whose display options don't hit the player's data now
		/// wait in NotShownCells until their dynamic options do.
		/// </summary>
		public StatsTableViewLogical(StatsTable statsTable, StatisticsViewData data, StatisticsViewContext context)
		{
			this.data = data;
			this.context = context;
			StatTable = statsTable;

			ShownCells = new Dictionary<StatsTableCell, FrameworkElementLogical>();
			NotShownCells = new List<StatsTableCell>();

			// Cells whose Column or Row falls outside these counts are skipped later by
			// ProcessCellsToShow, so they get no view and are never queued.
			Columns = Enumerable.Range(0, statsTable.ColumnCount).Select(x => new ColumnDefinitionLogical { GridUnitType = GridUnitType.Auto }).ToList();
			Rows = Enumerable.Range(0, statsTable.RowCount).Select(x => new RowDefinitionLogical { GridUnitType = GridUnitType.Auto }).ToList();

			var cellsToShow = new List<StatsTableCell>();
			foreach (var cell in statsTable.Cells)
			{
				// && binds tighter than ||, so a cell with options is hidden if either check
				// fails. The initial check runs only when CurrentHand is set, and the dynamic
				// check only when dynamic data exists. A null ContentFilterId is passed as 0.
				if (cell.DisplayOptions != null
					&& (data.CurrentHand != null && !DisplayOptionsHelper.HitsInitialOptions(data.CurrentHand, data.PlayerInHand, data.CurrentHand.HeroPlayer, cell.DisplayOptions, data.HandsCount, !data.IsReg, data.GameTypeStatData, cell.ContentFilterId ?? 0)
						|| data.PlayerDynamicDisplayData != null && !DisplayOptionsHelper.HitsDynamicOptions(cell.DisplayOptions, data.PlayerDynamicDisplayData)))
				{
					NotShownCells.Add(cell);
					continue;
				}

				cellsToShow.Add(cell);
			}

			// Cells that the table rules reject also go to NotShownCells, so they stay candidates
			// for later dynamic updates.
			ProcessCellsToShow(cellsToShow, statsTable, AddStatTableCellView, x => NotShownCells.Add(x));
		}

		/// <summary>
		/// Applies the table layout rules to the given cells and reports each one through a
		/// callback. handleCellToShow may be null when the caller only wants the rejected cells.
		/// </summary>
		public static void ProcessCellsToShow(List<StatsTableCell> cells, StatsTable statsTable, Action<StatsTableCell> handleCellToShow, Action<StatsTableCell> handleCellToRemove)
		{
			try
			{
				bool[] emptyRows = null;
				bool[] emptyColumns = null;

				//if displaying as table
				//calculates whether a column or row is emty
				if (statsTable.DisplayAsTableInHud)
				{
					// An entry becomes true when its row or column holds at least one cell with
					// non-default content. The arrays stay null when the table is not displayed as
					// a table, and the short-circuit in the second loop then never reads them.
					emptyRows = new bool[statsTable.RowCount];
					emptyColumns = new bool[statsTable.ColumnCount];

					foreach (var cell in cells.Where(x => x.Column < statsTable.ColumnCount && x.Row < statsTable.RowCount))
					{
						if (cell.IsContentDefault()) continue;
						emptyColumns[cell.Column] = true;
						emptyRows[cell.Row] = true;
					}
				}

				// Example in table mode: a default-content cell at row 1, column 2 is kept if row
				// 1 has a stat somewhere and column 2 has a stat somewhere. It is removed if
				// column 2 has no stat. Outside table mode every default-content cell is removed.
				foreach (var cell in cells.Where(x => x.Column < statsTable.ColumnCount && x.Row < statsTable.RowCount))
				{
					if(cell.IsContentDefault())
					{
						if (!statsTable.DisplayAsTableInHud || !emptyRows[cell.Row] || !emptyColumns[cell.Column])
						{
							handleCellToRemove(cell);
							continue;
						}
					}

					handleCellToShow?.Invoke(cell);
				}
			}
			catch (IndexOutOfRangeException e)
			{
				// Cells already reported before the exception keep their callbacks, and the
				// remaining cells are left unhandled.
				LogSessions.Hud.LogException("IndexOutOfRangeException in StatsTableViewLogical.ProcessCellsToShow", e);
			}
		}

		private void AddStatTableCellView(StatsTableCell cell)
		{
			// A cell listed twice in the table gets a warning in the log and a single telemetry
			// event, and the second entry is ignored.
			if (ShownCells.ContainsKey(cell))
			{
				LogSessions.Main.LogWarning(
					$"Two links to the same cell in StatsTable : Col = {cell.Column}, Row = {cell.Row}");
				Telemetric.TrackEventOnce("Two links to the same cell in StatsTable");
				return;
			}

			var contentView = GetContentLogicalView(cell, data, context);
			// With no background the border is transparent. The border brush is set only when the
			// thickness is non-default, and the border takes the cell's position and spans in the
			// grid.
			var borderedView = (BorderLogical)new BorderLogical(contentView)
			{
				Background = cell.Background?.Value?.Background ?? "Transparent",
				BorderBrush = cell.BorderThickness.IsDefault() ? null : cell.Border?.Value?.Brush,
				BorderThickness = cell.BorderThickness.ToThickness()
			}.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

			// The content view acts as its own popup helper when it can. Otherwise,
			// popup-assignable content gets a new AssignPopupHelper built from the same data and
			// context.
			if (contentView is IAssignPopupHelper)
			{
				borderedView.AssignPopupHelper = (contentView as IAssignPopupHelper);
			}
			else if (cell.Content is IPopupAssignable)
			{
				borderedView.AssignPopupHelper = new AssignPopupHelper(cell.Content as IPopupAssignable, data, context);
			}

			if (cell.Background != null && cell.Background.TemplateId != 0)
            {
				int? filterId = cell.ContentFilterId;
				Filter filter;
				// Only cells that have a background template and a filter whose pack id contains
				// the checked marker can get the alignment and margin changes below.
				if (filterId != null && (filter = filterId.Value.GetEntity<Filter>()) != null && !(filter.PackId is null) && filter.PackId.Contains("h2nofficial"))
				{
					var template = cell.Background.TemplateId.GetEntity<Template<CellBackground>>();
					if (template != null && template.Name.Contains("Primary"))//This kind of binders has black half transparent background
					{
						borderedView.VerticalAlignment = cell.VerticalAlignment;
						borderedView.HorizontalAlignment = cell.HorizontalAlignment;
						borderedView.FirstChild.Margin = new Thickness(4, 4, 4, 2);
					}
				}
			}

			// The cell is recorded before the view is attached. That ordering keeps the duplicate
			// guard above in step with Children.
			ShownCells.Add(cell, borderedView);
			AddLogicalChild(borderedView);
		}

		public void OnDynamicDisplayDataChanged(PlayerDynamicDisplayData displayData)
		{
			// A view already detached from the visual tree ignores updates.
			if (IsRemovedFromVisualTree) return;

			var cells = new List<StatsTableCell>();

			// Views are detached here, but the dictionary entries are removed only after this
			// enumeration finishes. Removing them from ShownCells while its lazy Where query runs
			// would throw.
			foreach (var cell in ShownCells.Where(x => x.Key.DisplayOptions != null && !DisplayOptionsHelper.HitsDynamicOptions(x.Key.DisplayOptions, displayData)))
			{
				if (Children.Contains(cell.Value))
				{
					Children.Remove(cell.Value);
				}

				cells.Add(cell.Key);
			}

			if (cells.Count > 0)
            {
				RequiresUpdate = true;
            }

			//Add whatever cell is required in
			var cellsToAdd = new List<StatsTableCell>();

			// Only cells with non-default state are candidates. Cells with options must pass both
			// checks and either have dynamic options or be in the replayer's hide-if-folded case
			// while not folded.
			foreach (var cell in NotShownCells.Where(x => !x.IsDefault()))
			{
				if (cell.DisplayOptions != null
					&& (cell.DisplayOptions.HasDynamicOpitons() || context.IsReplayer && ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded)
					&& DisplayOptionsHelper.HitsDynamicOptions(cell.DisplayOptions, displayData)
					&& DisplayOptionsHelper.HitsInitialOptions(data.CurrentHand, data.PlayerInHand, data.CurrentHand.HeroPlayer, cell.DisplayOptions, data.HandsCount, !data.IsReg, data.GameTypeStatData, cell.ContentFilterId ?? 0))
				{
					cellsToAdd.Add(cell);
				}
				else if (context.IsReplayer && cell.DisplayOptions == null && ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded)
				{
					//In popup all cells with default display options shown regardless of dynamic condition
					//Dynamic condition should define only whether the cell is shown after fold or not
					cellsToAdd.Add(cell);
				}
			}

			// Cells just hidden are queued only now, so the candidate loop above did not
			// reconsider them in this call.
			foreach (var cell in cells)
			{
				ShownCells.Remove(cell);
				NotShownCells.Add(cell);
			}

			if (cellsToAdd.Count > 0)
            {
				// The table rules are re-run over the union of shown cells and candidates, so a
				// candidate counts toward a row or column the already-shown stats fill. The remove
				// callback only prunes candidates, and for shown cells Remove finds nothing.
				ProcessCellsToShow(ShownCells.Keys.Union(cellsToAdd).ToList(), StatTable, null, x => cellsToAdd.Remove(x));

				if (cellsToAdd.Count > 0)
				{
					RequiresUpdate = true;

					foreach (var cell in cellsToAdd)
					{
						// Each surviving candidate gets its view, then leaves NotShownCells.
						AddStatTableCellView(cell);
						NotShownCells.Remove(cell);
					}
				}
            }
        }

		/// <summary>
		/// True when any visible cell's content type is marked to stay visible after a fold.
		/// </summary>
		public bool HasCellsToShowAfterFold() => ShownCells.Any(x => x.Key.Content is IShouldBeShownAfterFold);

		public bool HasCellsToShowIfStatisticsProhibited => ShownCells.Any(x => x.Key.Content is IShoudBeShownIfStatisticsProhibited);

		public void OnPlayerFolded()
		{
			// ToList takes a snapshot first, so the loop can remove entries from ShownCells.
			var CellsForRemove = ShownCells.Where(x => !(x.Key.Content is IShouldBeShownAfterFold)).ToList();

			foreach (var cell in CellsForRemove)
			{
				if (Children.Contains(cell.Value))
				{
					Children.Remove(cell.Value);
				}

				ShownCells.Remove(cell.Key);

				// Only the replayer keeps folded-out cells as candidates. Elsewhere they drop out
				// of both collections, and no later update restores them.
				if (context.IsReplayer) {
					NotShownCells.Add(cell.Key);
				}
				HasRemovedCellsDueToPlayerFold = true;
			}

			if (CellsForRemove.Count > 0)
			{
				RequiresUpdate = true;
			}
		}

		public void OnPlayerFoldRollback(PlayerDynamicDisplayData displayData)
		{
			HasRemovedCellsDueToPlayerFold = false;

			// After a fold, only the replayer's queued cells can come back through this call.
			OnDynamicDisplayDataChanged(displayData);
		}

		public FrameworkElementLogical GetContentLogicalView(StatsTableCell cell, StatisticsViewData data,
			StatisticsViewContext context)
		{
			// Case order matters. The guarded cases for applied restrictions and range research
			// reports come before their unguarded forms and return an empty GridLogical
			// placeholder. Unmatched content also gets an empty grid.
			switch (cell.Content)
			{
				case StatCellContent<Filter> _:
					return
						new FilterCellContentViewLogical(cell.Content as StatCellContent,
							data, context, cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan)
						{
							Margin = GetPadding(cell)
						}
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

				case StatCellContent<ExpressionStat> _:
					return
						new ExpressionStatCellContentViewLogical(cell.Content as StatCellContent<ExpressionStat>,
							data, context)
						{
							Margin = GetPadding(cell)
						}
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

				// Badges get no padding margin, unlike most other content views.
				case BadgeCellContent badge:
					return new BadgeCellContentViewLogical(badge,
							data.PlayerAliasKey, data.GameTypeOption, context, data)
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

				case CashWinRateCellContent _:
					return
						new CashWinRateViewLogical(cell.Content as CashWinRateCellContent,
							data, context)
						{
							Margin = GetPadding(cell)
						}
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

				case TextCellContent textCell:
					// Blank text returns null instead of a view. A nonzero color-range dependency
					// id switches to data.Clone() carrying that stat's data.
					return string.IsNullOrWhiteSpace(textCell.Text)
						? null
						: new TextCellContentViewLogical(textCell, 
							textCell.ColorRangesDependancyId == 0 ? data : data.Clone().WithStatData(data.GameTypeStatData?.GetStatData(textCell.ColorRangesDependancyId)), context)
						{
							Margin = GetPadding(cell)
						}
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

				case PostflopDiagramCellContent _ when this.context.IsRestrictionsApplied:
					return new GridLogical();

				case NotesIconCellContent _ when this.context.IsRangeResearchReport:
					return new GridLogical();

				case PostflopDiagramCellContent diagram:
					return new PostflopDiagramViewLogical(diagram, data.Clone()
							.WithStatData(data.GameTypeStatData?.GetStatData(diagram.FilterId)), context, false)
					{
						// The minimum width is 25 per spanned column, so a two-column span gets
						// 50. The minimum height per spanned row comes from config, with separate
						// values for the HUD and the popup.
						MinWidth = cell.ColumnSpan * 25,
						MinHeight = cell.RowSpan *
						            (context.IsHud
							            ? ConfigPostflopDiagram.I.MinHeightPerCellInHud
							            : ConfigPostflopDiagram.I.MinHeightPerCellInPopup),
					}
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

				case NotesIconCellContent _:
					return new NotesIconViewLogical(data, context)
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

				case HandsCounterCellContent _ when this.context.IsRangeResearchReport:
					return new GridLogical();

				case HandsCounterCellContent _:
					return new HandsCounterViewLogical(cell.Content as HandsCounterCellContent,
						data, context)
						.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

				case EffStacksizeCellContent _:
					return new EffStacksizeViewLogical(cell.Content as SystemStatCellContent, data, context)
					{
						Margin = GetPadding(cell)
					}.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

				case EffStacksizeVsHeroCellContent _:
					return new EffStacksizeVsHeroViewLogical(cell.Content as SystemStatCellContent, data, context)
					{
						Margin = GetPadding(cell)
					}.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

				case NicknameCellContent _ when this.context.IsRangeResearchReport:
					return new GridLogical();

				case NicknameCellContent _:
					return new NicknameCellContentViewLogical(cell.Content as NicknameCellContent, data, context)
					{
						Margin = GetPadding(cell)
					}.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

				case StacksizeCellContent _:
					return new StacksizeViewLogical(cell.Content as SystemStatCellContent, data, context)
					{
						Margin = GetPadding(cell)
					}.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

				default:
					return new GridLogical();
			}
		}

		public override FrameworkElement GetRootView()
		{
			// A StackingGrid is used only for a HUD table that is not displayed as a table.
			var grid = context.IsHud && !StatTable.DisplayAsTableInHud ? new StackingGrid() : new Grid();

			Columns.ForEach(x => grid.ColumnDefinitions.Add(x.ToColumnDefinition().WithMinWidth(context.IsHud ? 0 : MinColumnWidth)));
			Rows.ForEach(x => grid.RowDefinitions.Add(x.ToRowDefinition().WithMinHeight(context.IsHud ? 0 : MinRowHeight)));

			if (!StatTable.DisplayAsTableInHud || !context.IsHud)
			{
				return grid;
			}

			// In HUD table mode the grid is wrapped in a clipping border with 2-unit rounded
			// corners. The three child overrides below unwrap this border.
			return new ClippingBorder { CornerRadius = new CornerRadius(2), Child = grid };
		}

		/// <summary>
		/// Must match the shape GetRootView built: children always go into the inner Grid.
		/// </summary>
		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			(rootView is ClippingBorder ? ((ClippingBorder)rootView).Child.Cast<Grid>() : rootView.Cast<Grid>()).Children.Add(child);
		}

		public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
		{
			(rootView is ClippingBorder ? ((ClippingBorder)rootView).Child.Cast<Grid>() : rootView.Cast<Grid>()).Children.Remove(child);
		}

		public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
		{
			return (rootView is ClippingBorder ? ((ClippingBorder)rootView).Child.Cast<Grid>() : rootView.Cast<Grid>()).Children.Cast<FrameworkElement>();
		}

		//Code only for debugging purposes
		public string GetCellsString()
		{
			string res = null;

			// Only rows that contain a shown view produce output. Views are matched by their
			// starting row and column, and each cell prints the border's first child.
			for(int row = 0; row < Rows.Count; ++row)
			{
				var cellsInRow = ShownCells.Values.Where(x => x.Row == row).ToList();

				if(cellsInRow.Count > 0)
				{
					for(int column = 0; column < Columns.Count; ++column)
					{
						var cell = cellsInRow.FirstOrDefault(x => x.Column == column);

						if(cell is null)	continue;

						var content = cell is BorderLogical bCell ? bCell.FirstChild : cell;
						if(content is null)				res += "Emty ";
						else							res += content.ToString() + "  ";
					}

					res += "\n";
				}
			}

			// A null result means nothing was shown at all.
			if(res is null)	res = "no_shown_cells";

			return res;
		}

		public Thickness GetPadding(StatsTableCell cell)
		{
			if(ConfigHudGeneral.I.CustomGapBetweenStats && context.IsHud)
			{
				// The custom HUD gap uses GapBetweenStatsY for both the left and top margins, with
				// 3 taken off the top. A gap of 5 gives (5, 2, 0, 0), and a gap below 3 makes the
				// top margin negative.
				return new Thickness(ConfigHudGeneral.I.GapBetweenStatsY, ConfigHudGeneral.I.GapBetweenStatsY - 3, 0, 0);
			}
			else
			{
				return cell.Padding.ToThickness();
			}
		}
	}
}
