/*
 * Fills a stats table with filters and expression stats by moving a cursor and writing into the
 * cell under it. Every method returns the builder, so calls chain. Placement methods can first
 * require the target cell to read "99". They then store the entity id in the cell and count it in
 * CreatedStats. Filter placements also remember the filter as the last one. The base filter and
 * base expression stat live on the shared context and are cloned by the StatBuilder overloads.
 * Changes gathered through ReadStatChanges are consumed by the parameterless SetStat. Three
 * separate cell selections let callers run an action with the cursor placed on each selected cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Model.Builders;
using ZenreVex.Packages;
using Filter = ZenreVex.Model.Filter;
using StatBuilder = ZenreVex.Model.StatBuilder;

namespace ZenreVex.Packages
{
	public partial class PopupStatBuilder
	{
		/// <summary>
		/// Shared with the caller: RetreiveBaseStat, RetreiveBaseExpressionStat and SetBaseStat
		/// store their results on it rather than in this builder, so BaseStat, CloneBase and
		/// SetStat(Func) all read from it.
		/// </summary>
		private readonly StatBuilderContext context;
		/// <summary>
		/// Every placement writes to Cursor.Cell, so moving this public cursor directly also
		/// changes where the next stat lands.
		/// </summary>
		public StatsTableCursor Cursor;
		/// <summary>
		/// Collects changes relative to a cell; ResetStatChanges replaces it after each filter
		/// placement, so collected changes apply to one stat only.
		/// </summary>
		private StatChangesBuilder _statChangesBuilder;
		private Factory<Filter> _statCloner;
		/// <summary>
		/// Incremented once per placement, for filters and expression stats alike.
		/// </summary>
		public int CreatedStats;
		public int ExpressionArgument1;
		public int ExpressionArgument2;
		/// <summary>
		/// While non-null, SetExpressionStat rewrites each placed expression stat's name with these
		/// parameters; it stays in effect until overwritten.
		/// </summary>
		public string ExpressionStatParameters;
		/// <summary>
		/// Set only by the filter-placing SetStat overloads, never by expression stats; CloneLast
		/// and GetLastFilterOrThrow read it.
		/// </summary>
		public Filter _lastFilter;
		/// <summary>
		/// When true, AssertCellContent skips the "99" check, and the SetRigt and
		/// SetExpressionStatRight methods step one cell right instead of calling MoveRightTo99.
		/// </summary>
		public bool AllowSetStatIntoAnyCell;
		private Dictionary<StatsTableCell, List<CellBuildMarkers>> _markers;

		/// <summary>
		/// Builds stats into the context's table, starting with the cursor on its first cell.
		/// </summary>
		public PopupStatBuilder(StatBuilderContext context)
		{
			this.context = context;
			// The cursor starts on cell (0, 0) of the context's table.
			Cursor = new StatsTableCursor { Table = context.Table, Cell = context.Table.GetCell(0, 0) };
			_statChangesBuilder = new StatChangesBuilder(context.Table);
			_statCloner = Workflow.Get<Factory<Filter>>();
			_markers = new Dictionary<StatsTableCell, List<CellBuildMarkers>>();
		}

		public Filter GetLastFilterOrThrow()
		{
			if (_lastFilter == null)
			{
				throw new InvalidOperationException("_lastFilter is null");
			}

			return _lastFilter;
		}

		public Filter BaseStat => context.GetBaseFilterOrThrow();
		public ExpressionStat BaseExpressionStat => context.GetBaseExpressionStatOrThrow();

		/// <summary>
		/// Lets callers apply any cursor movement not covered by the named Move methods while
		/// keeping the chain.
		/// </summary>
		public PopupStatBuilder Move(Action<StatsTableCursor> moveCursor)
		{
			moveCursor(Cursor);

			return this;
		}

		public PopupStatBuilder MoveDown(int dy = 1)
		{
			Cursor.Down(dy);
			return this;
		}

		public PopupStatBuilder MoveLeft(int dx = 1)
		{
			// Negates the step, so MoveLeft(2) becomes MoveRight(-2).
			return MoveRight(-dx);
		}

		public PopupStatBuilder MoveRight(int dx = 1)
		{
			Cursor.Right(dx);
			return this;
		}

		public PopupStatBuilder MoveUp(int dy = 1)
		{
			Cursor.Up(dy);
			return this;
		}

		/// <summary>
		/// When the condition is false, count is ignored and the cursor moves exactly one cell:
		/// MoveRightTo99If(false, 3) steps right once.
		/// </summary>
		public PopupStatBuilder MoveRightTo99If(bool condition, int count = 1)
		{
			if (condition)
			{
				return MoveRightTo99(count);
			}

			return MoveRight();
		}

		public PopupStatBuilder MoveRightTo99(int count = 1)
		{
			// Calls Cursor.RightTo99 count times, each call starting from where the previous one
			// left the cursor.
			for (int i = 0; i < count; i++)
			{
				Cursor.RightTo99();
			}
			return this;
		}

		public PopupStatBuilder MoveDownTo99(int count = 1)
		{
			for (int i = 0; i < count; i++)
			{
				Cursor.DownTo99();
			}
			return this;
		}

		public PopupStatBuilder MoveToRowUp(string rowName)
		{
			Cursor.ToRowUp(rowName);
			return this;
		}

		public PopupStatBuilder MoveToRowDown(string rowName, int count = 1)
		{
			// Repeats the downward row search count times, so count = 2 lands on the second
			// matching row below.
			for (int i = 0; i < count; i++)
			{
				Cursor.ToRowDown(rowName);
			}

			return this;
		}

		public PopupStatBuilder MoveToColumnRight(string columnName)
		{
			Cursor.ToColumnRight(columnName);
			return this;
		}

		public PopupStatBuilder MoveTo(string cellName, bool ignoreCase = true)
		{
			Cursor.To(cellName, ignoreCase);

			return this;
		}

		public PopupStatBuilder MoveToStart()
		{
			Cursor.To(0, 0);

			return this;
		}

		public PopupStatBuilder MoveToColumnStart()
		{
			Cursor.ToColumnStart();
			return this;
		}

		public PopupStatBuilder MoveToRowStart()
		{
			Cursor.ToRowStart();

			return this;
		}

		public PopupStatBuilder RetreiveBaseStat()
		{
			// Reads the filter under the cursor into the context; later clones, SetStat(Func) and
			// BaseStat all start from it.
			context.BaseFilter = Cursor.RetrieveStatOrThrow();

			return this;
		}

		public PopupStatBuilder RetreiveBaseExpressionStat()
		{
			context.BaseExpressionStat = Cursor.RetrieveExpressionStatOrThrow();

			return this;
		}

		public PopupStatBuilder SetBaseStat(Filter filter)
		{
			context.BaseFilter = filter;

			return this;
		}

		public PopupStatBuilder ReadStatChanges(Action<StatChangesBuilder> action)
		{
			// Positions the changes builder on the cursor cell before the action runs. The
			// collected changes remain until a filter SetStat resets them.
			_statChangesBuilder.MoveTo(Cursor.Cell);
			action.Invoke(_statChangesBuilder);

			return this;
		}

		public PopupStatBuilder SetFoldCallRaise()
		{
			// The first stat goes into the current cell and the next two go to the right. Each
			// uses a fresh clone from CloneBase(), which reads context.BaseFilter directly instead
			// of through GetBaseFilterOrThrow.
			return SetStat(CloneBase().VillainRaises.PlayerFolds, true)
				.SetRigt(CloneBase().VillainRaises.PlayerCalls, true)
				.SetRigt(CloneBase().VillainRaises.PlayerRaises, true);
		}

		public PopupStatBuilder SetRigt(Model.StatBuilder statBuilder, bool assertCellContent = true)
		{
			return MoveRightTo99If(!AllowSetStatIntoAnyCell)
				.SetStat(statBuilder.Build(), assertCellContent);
		}

		public PopupStatBuilder SetRigt(Filter filter)
		{
			return MoveRightTo99If(!AllowSetStatIntoAnyCell)
				.SetStat(filter);
		}

		public PopupStatBuilder SetRigt(ExpressionBuilder statBuilder)
		{
			return MoveRightTo99If(!AllowSetStatIntoAnyCell)
				.SetExpressionStat(statBuilder);
		}

		public PopupStatBuilder SetRigt(ExpressionStat stat)
		{
			return MoveRightTo99If(!AllowSetStatIntoAnyCell)
				.SetExpressionStat(stat);
		}

		public PopupStatBuilder SetRigt(string stat)
		{
			return MoveRightTo99If(!AllowSetStatIntoAnyCell)
				.SetStat(stat);
		}

		public PopupStatBuilder SetRigt(Func<StatBuilder, StatBuilder> action)
		{
			return MoveRightTo99If(!AllowSetStatIntoAnyCell)
				.SetStat(action);
		}

		public PopupStatBuilder SetDown(Func<StatBuilder, StatBuilder> action)
		{
			// Always moves exactly one row down, with no "99" search; the cell check still runs
			// through the SetStat defaults.
			return MoveDown().SetStat(action);
		}

		public PopupStatBuilder SetDown(Filter filter)
		{
			return MoveDown().SetStat(filter);
		}

		public PopupStatBuilder SetDown(StatBuilder statBuilder)
		{
			return MoveDown().SetStat(statBuilder.Build());
		}

		public PopupStatBuilder SetDown(string stat)
		{
			return MoveDown().SetStat(stat);
		}

		public PopupStatBuilder SetDown(ExpressionBuilder builder)
		{
			return MoveDown().SetExpressionStat(builder);
		}

		public PopupStatBuilder SetDown(ExpressionStat stat)
		{
			return MoveDown().SetExpressionStat(stat);
		}

		public PopupStatBuilder SetStat(ExpressionStat stat)
		{
			return SetExpressionStat(stat);
		}

		public PopupStatBuilder SetStat(ExpressionBuilder statBuilder)
		{
			return SetExpressionStat(statBuilder);
		}

		public PopupStatBuilder SetStat(StatBuilder statBuilder, bool assertCellContent = true)
		{
			return SetStat(statBuilder.Build(), assertCellContent);
		}

		public PopupStatBuilder SetStat(string statName)
		{
			// Looks the filter up by name in the workflow's filter repository and places it as is,
			// without cloning.
			return SetStat(Workflow.GetOrThrow<Repository<Filter>>().FindOrThrow(statName));
		}

		public PopupStatBuilder SetStat(Func<StatBuilder, StatBuilder> action, string name = null, bool assertCellContent = true)
		{
			// Clones the base filter under the given name and passes name == null as the third
			// argument, then lets the action adjust the clone before building. This overload does
			// not reset collected stat changes.
			Filter filter = action.Invoke(StatBuilder.Clone(context.GetBaseFilterOrThrow(), name, name == null)).Build();

			if (assertCellContent)
			{
				AssertCellContent(Cursor.Cell, filter);
			}
			Cursor.Cell.SetFilter(filter.Id);

			CreatedStats++;
			_lastFilter = filter;

			return this;
		}

		public PopupStatBuilder SetStat(bool assertCellContent = true)
		{
			// Clones the base filter through the factory and applies the changes gathered via
			// ReadStatChanges. It saves the clone before writing its id into the cell.
			Filter filter = _statCloner.CloneObject(context.GetBaseFilterOrThrow());
			_statChangesBuilder.Changes.ApplyToFilter(filter);
			filter.SaveEntity();

			if (assertCellContent)
			{
				AssertCellContent(Cursor.Cell, filter);
			}
			Cursor.Cell.SetFilter(filter.Id);

			CreatedStats++;
			_lastFilter = filter;

			// Discards the applied changes so they do not leak into the next parameterless
			// SetStat.
			ResetStatChanges();

			return this;
		}

		public PopupStatBuilder SetStat(Filter filter, bool assertCellContent = true)
		{
			if (assertCellContent)
			{
				AssertCellContent(Cursor.Cell, filter);
			}
			Cursor.Cell.SetFilter(filter.Id);

			CreatedStats++;
			_lastFilter = filter;
			// Also clears collected changes, even though this overload does not use them.
			ResetStatChanges();

			return this;
		}

		public StatBuilder CloneLast(string cloneName)
		{
			if (_lastFilter == null)
			{
				throw new InvalidOperationException("_lastFilter is not defined");
			}

			// Unlike CloneBase(), the clone is built from the most recently placed filter.
			return StatBuilder.Clone(_lastFilter, cloneName, false);
		}

		public StatBuilder CloneBase()
		{
			// Unlike the named overload, this reads context.BaseFilter without the throwing
			// accessor.
			return StatBuilder.Clone(context.BaseFilter);
		}

		public StatBuilder CloneBase(string cloneName)
		{
			return StatBuilder.Clone(context.GetBaseFilterOrThrow(), cloneName, false);
		}

		public PopupStatBuilder RetreiveExpressionArgument1(int dx = 0, int dy = 0)
		{
			// Takes the filter id of the cell at offset (dx, dy) from the cursor; the cursor
			// itself does not move.
			ExpressionArgument1 = Cursor.GetCell(dx, dy).ContentFilterId.Value;

			return this;
		}

		public PopupStatBuilder RetreiveExpressionArgument2(int dx = 0, int dy = 0)
		{
			ExpressionArgument2 = Cursor.GetCell(dx, dy).ContentFilterId.Value;

			return this;
		}

		public PopupStatBuilder RetrieveExpressionStatParameters(int dx = 0, int dy = 0)
		{
			// Extracts the parameter part of the offset cell's filter name; SetExpressionStat
			// later substitutes it into expression stat names.
			ExpressionStatParameters = PackageNameHelper.GetParametersString(Cursor.GetCell(dx, dy).ContentFilterId.Value.GetFilter().Name);

			return this;
		}

		public PopupStatBuilder SetWonPercentRight()
		{
			// Steps one cell right with MoveRight, not to the next "99" cell.
			return MoveRight().SetWonPercent();
		}

		public PopupStatBuilder SetWonPercent()
		{
			return SetExpressionStat(ExpressionStat.CreateWonPercent(BaseStat));
		}

		public PopupStatBuilder SetExpressionStat(string statName)
		{
			return SetExpressionStat(Workflow.GetOrThrow<Repository<ExpressionStat>>().FindOrThrow(statName));
		}

		public PopupStatBuilder SetExpressionStatRight(ExpressionBuilder builder)
		{
			return MoveRightTo99If(!AllowSetStatIntoAnyCell).SetExpressionStat(builder.BuildStat(null));
		}

		public PopupStatBuilder SetExpressionStatRight(string statName)
		{
			return MoveRightTo99If(!AllowSetStatIntoAnyCell).SetExpressionStat(statName);
		}

		public PopupStatBuilder SetExpressionStat(ExpressionBuilder builder)
		{
			return SetExpressionStat(builder.BuildStat(null));
		}

		public PopupStatBuilder SetExpressionStat(ExpressionStat stat)
		{
			// Renaming happens before the check, so a failed check's message shows the substituted
			// name.
			if (ExpressionStatParameters != null)
			{
				stat.Name = PackageNameHelper.ReplaceParameters(stat.Name, ExpressionStatParameters);
			}

			// This path always calls AssertCellContent and has no flag to skip it; only
			// AllowSetStatIntoAnyCell bypasses the check.
			AssertCellContent(Cursor.Cell, stat);
			Cursor.Cell.SetStat<ExpressionStat>(stat.Id);
			// The cell receives the id before the stat is added and saved to the repository.
			// Expression stats do not touch _lastFilter or the collected changes.
			Workflow.Get<Repository<ExpressionStat>>().AddAndSave(stat);
			CreatedStats++;

			return this;
		}

		public PopupStatBuilder ResetStatChanges()
		{
			_statChangesBuilder = new StatChangesBuilder(context.Table);

			return this;
		}

		/// <summary>
		/// Primary selection, used by ForEachSelectedCell, Where and the SelectFilterCells methods.
		/// </summary>
		private IEnumerable<StatsTableCell> SelectedCells;
		private IEnumerable<StatsTableCell> SelectedCells1;
		/// <summary>
		/// SelectedCells1 is the secondary selection and SelectedCells2 the third; each has its own
		/// Select, AddTo and ForEach methods.
		/// </summary>
		private IEnumerable<StatsTableCell> SelectedCells2;

		public PopupStatBuilder SelectAllStatCells()
		{
			// The Where is a deferred LINQ query, so ContainsValidFilter is evaluated when the
			// selection is iterated, not here.
			SelectedCells = Cursor.Table.Cells.Where(x => x.ContainsValidFilter);
			return this;
		}

		/// <summary>
		/// A property with side effects: reading it replaces the primary selection with the cursor
		/// cell alone.
		/// </summary>
		public PopupStatBuilder SelectCell => SelectCells(0, 0);

		public PopupStatBuilder SelectCells(int dx, int dy)
		{
			SelectedCells = Cursor.GetCellsRange(dx, dy);

			return this;
		}

		public PopupStatBuilder SelectCell2 => SelectCells2(0, 0);

		public PopupStatBuilder SelectCells2(int dx, int dy)
		{
			SelectedCells2 = Cursor.GetCellsRange(dx, dy);

			return this;
		}

		public PopupStatBuilder SelectCellSecondary => SelectCellsSecondary(0, 0);

		public PopupStatBuilder SelectCellsSecondary(int dx, int dy)
		{
			SelectedCells1 = Cursor.GetCellsRange(dx, dy);

			return this;
		}

		public PopupStatBuilder AddCellToSelection => AddToSelection(0, 0);

		public PopupStatBuilder AddToSelection(int dx, int dy)
		{
			// Union drops cells already selected; with no prior selection the new range becomes
			// the selection.
			SelectedCells = SelectedCells?.Union(Cursor.GetCellsRange(dx, dy)) ?? Cursor.GetCellsRange(dx, dy);

			return this;
		}

		public PopupStatBuilder AddCellToSelection2 => AddToSelection2(0, 0);

		public PopupStatBuilder AddToSelection2(int dx, int dy)
		{
			SelectedCells2 = SelectedCells2?.Union(Cursor.GetCellsRange(dx, dy)) ?? Cursor.GetCellsRange(dx, dy);

			return this;
		}

		public PopupStatBuilder AddCellToSecondarySelection => AddToSecondarySelection(0, 0);

		public PopupStatBuilder AddToSecondarySelection(int dx, int dy)
		{
			SelectedCells1 = SelectedCells1?.Union(Cursor.GetCellsRange(dx, dy)) ?? Cursor.GetCellsRange(dx, dy);

			return this;
		}

		public PopupStatBuilder SelectCellsUntilRowEnd()
		{
			// Spans from the cursor to the last column. For example, with 10 columns and the
			// cursor at X = 3, dx = 10 - 3 - 1 = 6, which reaches column 9.
			SelectedCells = Cursor.GetCellsRange((Cursor.Table.ColumnCount - Cursor.X) - 1, 0);

			return this;
		}

		public PopupStatBuilder AvoidSplitByPositions => SetMarker(CellBuildMarkers.AvoidSplitByPositions);

		public PopupStatBuilder SetMarker(CellBuildMarkers marker)
		{
			// Markers are kept per cell in this builder only and are not written to the table.
			_markers.AddOrAddToList(Cursor.Cell, marker);

			return this;
		}

		public bool HasMarker(CellBuildMarkers marker, StatsTableCell cell = null)
		{
			// Without a cell argument, the cursor cell is checked.
			cell = cell ?? Cursor.Cell;

			return _markers.ContainsKey(cell) && _markers[cell].Contains(marker);
		}

		public PopupStatBuilder ForeachFilterCellInRow(Func<PopupStatBuilder, PopupStatBuilder> action)
		{
			// For each filter cell in the cursor's row, the cursor moves there and that cell's
			// filter becomes the base before the action runs. The cursor ends on the last visited
			// cell.
			return SelectFilterCellsInRow().ForEachSelectedCell(a => action.Invoke(a.RetreiveBaseStat()));
		}

		public PopupStatBuilder SelectFilterCellsInRow()
		{
			return MoveToRowStart().SelectFilterCellsUntilRowEnd();
		}

		public PopupStatBuilder SelectFilterCellsUntilRowEnd()
		{
			SelectCellsUntilRowEnd();
			// Narrows the just-built row range to cells holding a valid filter.
			SelectedCells = SelectedCells.Where(x => x.ContainsValidFilter);

			return this;
		}

		public PopupStatBuilder SelectCellsWithFilters(int dx, int dy)
		{
			SelectedCells = Cursor.GetCellsRange(dx, dy).Where(x => x.ContainsValidFilter);

			return this;
		}

		public PopupStatBuilder Where(Func<StatsTableCell, bool> func)
		{
			if (SelectedCells == null)
			{
				throw new InvalidOperationException("SelectedCells is not defined");
			}

			// Narrows only the primary selection; the other two are unaffected.
			SelectedCells = SelectedCells.Where(func);

			return this;
		}

		public PopupStatBuilder ForEachSecondarySelectedCell(Action<PopupStatBuilder> action)
		{
			if (SelectedCells1 == null)
			{
				throw new InvalidOperationException($"{nameof(SelectedCells1)} is not defined");
			}

			// The cursor is moved onto each cell before the action, so any movement the action
			// makes is undone at the next step.
			foreach (StatsTableCell statsTableCell in SelectedCells1)
			{
				Cursor.To(statsTableCell);
				action.Invoke(this);
			}

			return this;
		}

		public PopupStatBuilder ForEachSelectedCell(Action<PopupStatBuilder> action)
		{
			if (SelectedCells == null)
			{
				throw new InvalidOperationException($"{nameof(SelectedCells)} is not defined");
			}

			foreach (StatsTableCell statsTableCell in SelectedCells)
			{
				Cursor.To(statsTableCell);
				action.Invoke(this);
			}

			return this;
		}

		public PopupStatBuilder ForEachSelectedCell2(Action<PopupStatBuilder> action)
		{
			if (SelectedCells2 == null)
			{
				throw new InvalidOperationException($"{nameof(SelectedCells2)} is not defined");
			}

			foreach (StatsTableCell statsTableCell in SelectedCells2)
			{
				Cursor.To(statsTableCell);
				action.Invoke(this);
			}

			return this;
		}

		public PopupStatBuilder Do(int times, Action<PopupStatBuilder> action)
		{
			// Runs the action times times on this builder; zero or a negative count runs nothing.
			for (int i = 0; i < times; i++)
			{
				action.Invoke(this);
			}

			return this;
		}

		private void AssertCellContent(StatsTableCell cell, MultiEntity entityToInsert)
		{
			if (AllowSetStatIntoAnyCell)
			{
				return;
			}

			// The cell must be textual and contain exactly "99"; a null text content fails too.
			// The message names the cell's column and row.
			if (!cell.IsTextual || cell.TextContent?.Text != "99")
			{
				throw new InvalidOperationException(
					$"Cell ({cell}) [{Cursor.Table.GetColumnName(cell)}] [{Cursor.Table.GetRowName(cell)}] should be \"99\" to insert {entityToInsert.Name}");
			}
		}

		public PopupStatBuilder DisplayOptions(Func<DisplayOptionsBuilder, DisplayOptionsBuilder> action)
		{
			// Replaces the cursor cell's options entirely with options built from scratch.
			return DisplayOptions(action.Invoke(new DisplayOptionsBuilder()).Build());
		}

		public PopupStatBuilder DisplayOptions(DisplayOptions options)
		{
			Cursor.Cell.DisplayOptions = options;

			return this;
		}

		public PopupStatBuilder ChangeDisplayOptions(Func<DisplayOptionsBuilder, DisplayOptionsBuilder> action)
		{
			// Starts from the cell's current options, or a default instance if it has none, so
			// unchanged settings are kept.
			Cursor.Cell.DisplayOptions = action.Invoke(new DisplayOptionsBuilder(Cursor.Cell.DisplayOptions ?? new DisplayOptions())).Build();
			return this;
		}

		public PopupStatBuilder TableDisplayOptions(Func<DisplayOptionsBuilder, DisplayOptionsBuilder> action)
		{
			return TableDisplayOptions(action.Invoke(new DisplayOptionsBuilder()).Build());
		}

		/// <summary>
		/// Gives every cell of the table the options.
		/// </summary>
		public PopupStatBuilder TableDisplayOptions(DisplayOptions options)
		{
			foreach (var cell in Cursor.Table.Cells)
				cell.DisplayOptions = options;

			return this;
		}

		public PopupStatBuilder HideFirstColumnRow()
		{
			// Hides column 0 first, then row 0.
			return HideFirstColumn.HideFirstRow;
		}

		/// <summary>
		/// Passes dx = 0 and dy = RowCount to cover column 0 of every row; HideFirstRow does the
		/// same across columns.
		/// </summary>
		public PopupStatBuilder HideFirstColumn => HideCells(0, 0, 0, Cursor.Table.RowCount);

		public PopupStatBuilder HideFirstRow => HideCells(0, 0, Cursor.Table.ColumnCount, 0);

		public PopupStatBuilder HideCells(int x, int y, int dx, int dy)
		{
			// Each hidden cell gets a new options object with IsIgnored set, which replaces any
			// options it had.
			Cursor.Table.GetCellsRange(x, y, dx, dy).ForEach(opt => opt.DisplayOptions = new DisplayOptions { IsIgnored = true });

			return this;
		}
	}
}
