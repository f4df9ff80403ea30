using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ProtoBuf;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Tests
{
	/// <summary>
	/// The logic behind the filter and HUD/popup editors.
	/// </summary>
	public class EditorTests
	{
		private static Hand Read(string name) =>
			Hand.FromHandHistory(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Editor", name)));

		private static byte[] Bytes(Filter filter)
		{
			using (var stream = new MemoryStream())
			{
				Serializer.Serialize<MultiEntity>(stream, filter);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// The tabs FilterViewModel.SetModel builds (except hand strength), written back as FilterViewModel.GetModel does.
		/// </summary>
		private static Filter ReadBack(FilterActionTabViewModel actions, PreflopTabViewModel preflop, BetSizingTabViewModel betSizing, FilterGroupsTabViewModel groups, string name)
		{
			var filter = new Filter { Name = name };
			actions.GetModel(filter);
			preflop.GetModel(filter);
			betSizing.GetModel(filter);
			groups.GetModel(filter);
			return filter;
		}

		/// <summary>
		/// A fresh working directory as the program's root, with an empty filter repository.
		/// </summary>
		private sealed class Workspace : IDisposable
		{
			private readonly TempDirectory _dir = new TempDirectory();
			private readonly string _root = Directories.Root;

			public Workspace()
			{
				ModelModule.LoadProtoMetadata();
				Directories.Root = _dir.Path;
				Workflow.RegisterInstance(new Repository<Filter>());
				Workflow.RegisterInstance(new Repository<FilterGroup>());
			}

			public void Dispose()
			{
				Workflow.RegisterInstance(new Repository<Filter>());
				Workflow.RegisterInstance(new Repository<FilterGroup>());
				Directories.Root = _root;
				_dir.Dispose();
			}
		}

		[Fact]
		public void FilterEditedInTheTabs_ReadsBackAsSet_AndHitsTheHand()
		{
			using (new Workspace())
			{
				var empty = new Filter { Name = "CO raise, c-bet, fold to raise" };
				var actions = new FilterActionTabViewModel(empty, new UndoRedoManager(), true, null);
				var preflop = new PreflopTabViewModel(empty, true, null);

				// Preflop: the player raises from CO; flop: the player bets, a villain raises, the player folds.
				actions.PreflopOptions.ActionRows.Last().AddActionCommand.Execute(FilterActionTypes.PlayerRaises);
				var raise = actions.PreflopOptions.ActionRows.First().Actions.Single();
				raise.Positions.UncheckAllCommand.Execute(null);
				raise.Positions.IsCO = true;
				var flopRow = actions.FlopOptions.ActionRows.Last();
				flopRow.AddActionCommand.Execute(FilterActionTypes.PlayerBets);
				flopRow.AddActionCommand.Execute(FilterActionTypes.VillainRaises);
				flopRow.AddActionCommand.Execute(FilterActionTypes.PlayerFolds);
				Assert.Equal(2, actions.FlopOptions.ActionRows.Count); // the filled row and a new empty one
				preflop.IsFullPreflopRange = false;
				preflop.PreflopRange.Range = PreflopRangeHelper.ParsePreflopRange("AKo,AQs");

				var built = ReadBack(actions, preflop, new BetSizingTabViewModel(empty, new UndoRedoManager(), null), new FilterGroupsTabViewModel(empty, new UndoRedoManager(), null), empty.Name);
				Assert.Equal("Preflop Flop", string.Join(" ", built.Streets.Select(x => x.Street)));
				Assert.Equal(Positions.CO, built.GetAllActions(Streets.Preflop).Single().Positions);

				// Set into fresh tabs (with a hand group and a bet sizing of its own too) and read back: the same filter.
				built.GroupsIds.Add(Workflow.Get<Factory<FilterGroup>>().CreateObject("Top pair").Id);
				built.BetSizing.BetSizingOptions.Add(new BetSizingOption { IdShort = 1, ActionType = ActionTypes.Bet, HandStage = HandStage.Postflop, ToPot = true }.WithAmountRange(0.5, 0.75));
				var again = ReadBack(new FilterActionTabViewModel(built, new UndoRedoManager(), true, null), new PreflopTabViewModel(built, true, null),
					new BetSizingTabViewModel(built, new UndoRedoManager(), null), new FilterGroupsTabViewModel(built, new UndoRedoManager(), null), built.Name);
				Assert.Equal(Bytes(built), Bytes(again));

				// Hero (CO, AKo) raises, bets the flop and folds to Bob's raise.
				var analyzer = new HandAnalyzer(Read("co_raise_cbet_fold.txt"), new ActionHitsRanges());
				Assert.Equal(new List<string> { "Hero" }, analyzer.CheckCases(new FilterCheckProxy(again)));
				again.HandStregth.PreflopRange = PreflopRangeHelper.ParsePreflopRange("AQs");
				Assert.Null(analyzer.CheckCases(new FilterCheckProxy(again)));
			}
		}

		// StatsTableViewModel.MassClone / MassCloneExecute hand the cells of a table to MassCloneHelper.CloneCells.
		[Fact]
		public void MassClone_CopiesCellsWithNarrowedFilterClonesAndDisplayOptions()
		{
			using (new Workspace())
			{
				var source = Filter.Create("Raise first").PlayerRaises.Build();
				var existing = Filter.Create("BTN Raise first").PlayerCalls.Build();
				var cells = new List<StatsTableCell>
				{
					new StatsTableCell(3, 1, new StatCellContent<Filter>(source)),
					new StatsTableCell(4, 2, new StatCellContent<Filter>(source)),
					new StatsTableCell(3, 2, new TextCellContent { Text = "RFI" }),
				};
				var dialog = new MassCloneDialogResult
				{
					PlayerPosition = Positions.BTN, PlayersCount = new Range(2, 6), ApplyDisplayConditions = true,
					Prefix = "BTN ", OverwriteExistingFiltersWithSameName = true
				};

				var table = new MassCloneHelper().CloneCells(cells, dialog);

				// The selection's box (columns 3-4, rows 1-2) moved to the origin; both cells share one clone, which
				// overwrote the stored filter of the same name (that filter keeps its id).
				Assert.Equal((2, 2), (table.ColumnCount, table.RowCount));
				var first = (StatCellContent<Filter>)table.Cells.Single(x => x.Column == 0 && x.Row == 0).Content;
				var second = (StatCellContent<Filter>)table.Cells.Single(x => x.Column == 1 && x.Row == 1).Content;
				Assert.Equal("RFI", table.Cells.Single(x => x.Column == 0 && x.Row == 1).TextContent.Text);
				Assert.Equal(existing.Id, first.EntityId);
				Assert.Equal(existing.Id, second.EntityId);
				var clone = Workflow.Get<Repository<Filter>>().ListObjects.Single(x => x.Name == "BTN Raise first");
				Assert.Equal(existing.Id, clone.Id);
				Assert.Equal(ActionTypes.Raise, clone.GetAllActions().Single().Type);
				Assert.Equal(Positions.BTN, (Positions)(int)clone.HandOptions[HandOptionParameters.PlayersPosition]);
				Assert.Equal(6, clone.HandOptions[HandOptionParameters.PlayersInHandRight]);
				Assert.False(clone.HandOptions.ContainsKey(HandOptionParameters.PlayersInHandLeft));
				Assert.Empty(source.HandOptions);

				// The display conditions of the copied cells narrowed alike.
				var options = table.Cells.Single(x => x.Column == 0 && x.Row == 0).DisplayOptions;
				Assert.Equal(Positions.BTN, options.Position);
				Assert.Equal(new Range(2, 6), options.InitialPlayersRange);
			}
		}

		[Fact]
		public void UndoThenRedo_RestoresEachState()
		{
			using (new Workspace())
			{
				// The actions tab's own history, which FilterViewModel.UndoExecute/RedoExecute run for the selected tab.
				var tab = new FilterActionTabViewModel(new Filter(), new UndoRedoManager(), true, null);
				Func<string> flop = () => string.Join(" ", tab.GetModel(new Filter()).GetAllActions(Streets.Flop).Select(x => (x.IsPlayersAction ? "P" : "V") + x.Type))
					+ " / rows " + tab.FlopOptions.ActionRows.Count;
				var row = tab.FlopOptions.ActionRows.Last();
				row.AddActionCommand.Execute(FilterActionTypes.PlayerBets);
				row.AddActionCommand.Execute(FilterActionTypes.VillainRaises);
				Assert.Equal("PBet VRaise / rows 2", flop());

				var undone = new List<string>();
				for (var i = 0; i < 3; i++) { tab.UndoRedoManager.Undo(); undone.Add(flop()); }
				var redone = new List<string>();
				for (var i = 0; i < 3; i++) { tab.UndoRedoManager.Redo(); redone.Add(flop()); }
				Assert.Equal(new List<string> { "PBet / rows 2", " / rows 1", " / rows 1" }, undone);
				Assert.Equal(new List<string> { "PBet / rows 2", "PBet VRaise / rows 2", "PBet VRaise / rows 2" }, redone);

				// The popup editor's mass apply of display options: one transaction, so one undo restores every cell.
				var manager = new UndoRedoManager();
				var cells = new[] { new DisplayOptionsViewModel(new DisplayOptions()), new DisplayOptionsViewModel(new DisplayOptions { Position = Positions.CO }) };
				Func<string> positions = () => string.Join(" ", cells.Select(x => x.GetModel().Position == Positions.BTN ? "BTN" : x.GetModel().Position == Positions.CO ? "CO" : "other"));
				using (new UndoTransaction(manager, "Mass apply display options"))
				{
					foreach (var cell in cells)
						UndoRedoHelper.SetModel(cell, new DisplayOptions { Position = Positions.BTN }, manager, new ObjectCopierProto());
				}
				Assert.Equal("BTN BTN", positions());
				manager.Undo();
				Assert.Equal("other CO", positions());
				manager.Redo();
				Assert.Equal("BTN BTN", positions());
				Assert.False(manager.HasRedoOperations);
			}
		}

		// Two selected cards grouped with And become one card, undone in one step, and ungrouped into cards of one cell each.
		[Fact]
		public void HandStrengthExpression_GroupsWithAndUndoesAndUngroups()
		{
			var undo = new UndoRedoManager();
			Func<HandValues, HandStrengthCard> card = flop => new HandStrengthCard { Items = { new HandStrengthCardCell { FlopHandValueMask = flop } } };
			var panel = new HandStrengthExpressionPanelViewModel(card(HandValues.Air), undo, true, null);
			panel.InsertCard(1, new HandStrengthCardViewModel(card(HandValues.Ahigh), undo, panel), false);
			Func<List<HandStrengthCardViewModel>> filled = () => panel.Cards.Where(x => !x.IsEmpty).ToList();
			Func<string> cards = () => string.Join(" | ", filled().Select(x => string.Join(" ", x.Items.Select(i => i is HandStrengthCardOperatorViewModel op
				? op.SelectedOperator.ToString() : ((HandStrengthCardCellViewModel)i).GetModel(new HandStrengthCardCell()).FlopHandValueMask.ToString()))));
			Assert.Equal("Air | Ahigh", cards());
			// Remove card, with no card selected, is refused.
			Assert.False(panel.RemoveCardCommand.CanExecute(null));

			filled().ForEach(x => x.IsSelected = true);
			panel.GroupSelection(HandStrengthOperators.And);
			Assert.Equal("Air And Ahigh", cards());
			Assert.Equal(HandStrengthOperators.And, Assert.IsType<HandStrengthCardOperatorViewModel>(Assert.Single(filled()).Items[1]).SelectedOperator);

			undo.Undo();
			Assert.Equal("Air | Ahigh", cards());
			Assert.All(filled(), x => Assert.True(x.ContainsSingleCell));

			undo.Redo();
			var grouped = Assert.Single(filled());
			panel.Ungroup(new List<HandStrengthCardViewModel> { grouped });
			Assert.DoesNotContain(grouped, panel.Cards);
			Assert.Equal("Air | Ahigh", cards());
			Assert.All(filled(), x => Assert.True(x.ContainsSingleCell));
		}

		// Badge and range report expressions must give a bool, expression stats a number (RangeReportViewModel,
		// ExpressionStatViewModel); names are written in place of the stored filter ids.
		[Fact]
		public void ExpressionCheck_RefusesUnknownNamesAndResultsOfTheWrongType()
		{
			using (new Workspace())
			{
				var raise = Filter.Create("Raise (BTN)").PlayerRaises.Build();
				var expression = new StatisticalExpressionViewModel(new StatisticalExpression()) { ShouldBeBoolean = true };
				Func<string, string> verify = text =>
				{
					expression.Value = text;
					expression.VerifyCommand.Execute(null);
					return expression.IsVerified ? "verified" : expression.Error;
				};

				Assert.Equal("Filter \"Raise (CO)\" is not found", verify("Value(Raise (CO)) > 20"));
				Assert.Equal(Properties.Config.ExpressionResultShouldBeBool, verify("Cases(Raise (BTN)) / Opps(Raise (BTN))"));
				Assert.Equal("verified", verify("Value(Raise (BTN)) > 20 && Opps(Raise (BTN)) >= 1"));
				Assert.Equal($"Value({raise.Id}) > 20 && Opps({raise.Id}) >= 1", expression.GetModel().Value);

				expression.ShouldBeBoolean = false;
				expression.ShouldBeDouble = true;
				Assert.Equal(Properties.Config.ExpressionResultShouldBeNumeric, verify("Value(Raise (BTN)) > 20"));
				Assert.Equal("verified", verify("Cases(Raise (BTN)) / Opps(Raise (BTN))"));
			}
		}

		// "Add preflop diagram" makes the diagram at the size last created, which on a fresh install is the
		// settings' default (StatPageViewModel, AddPreflopDiagramButtonViewModel).
		[Fact]
		public void PreflopDiagram_AddedOnAFreshInstall_HasAnAllowedSize()
		{
			var sizeId = new ConfigPreflopDiagram().Default().LastCreatedDiagramSizeId;
			var diagram = new PreflopDiagramViewModel(new PreflopDiagramOptions { SizeId = sizeId }, new UndoRedoManager(), null);
			Assert.Equal(DataView.PreflopDiagramAllowedSizes.GetPreflopDiagramSize(sizeId).Edge, diagram.Edge);
		}

		// Clicks as EditorWindow.xaml.cs hands them to the root page: a click, then a Ctrl+click puts both cells in the
		// table's selection, so Merge cells spans them (one Undo restores), and a plain click selects one cell again.
		[Fact]
		public void CtrlClickedCells_AreSelectedTogether_AndMerge()
		{
			// A page of the edited popup as PopupViewModel.SetModel makes it (the popup's own constructor isn't needed).
			var popup = (PopupViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(PopupViewModel));
			var page = new StatPageViewModel(new StatPage { StatPageItems = { new StatPageItem { Content = new StatsTable(3, 2) } } }, new UndoRedoManager(), popup);
			var table = (StatsTableViewModel)page.StatPageItems[0].Content;
			void Click(int column, int row, bool control = false) => page.OnSelectionInitiated(new SelectionInitiatedArgs(
				table.Cells.Single(x => x.Column == column && x.Row == row && x.Visibility == System.Windows.Visibility.Visible), control, false, false));
			Func<string> selected = () => string.Join(" ", table.SelectedCells.Select(x => $"{x.Column},{x.Row}"));

			Click(0, 0);
			Click(1, 0, control: true);
			Assert.Equal("0,0 1,0", selected());
			Assert.True(table.MergeCellsCommand.CanExecute(null));

			table.MergeCellsCommand.Execute(null);
			Assert.Equal(new[] { 2, 1, 1, 1, 1 }, table.Cells.Where(x => x.Visibility == System.Windows.Visibility.Visible).Select(x => x.ColumnSpan));
			table.UndoRedoManager.Undo();
			Assert.Equal(6, table.Cells.Count(x => x.Visibility == System.Windows.Visibility.Visible && x.ColumnSpan == 1));

			Click(2, 1);
			Assert.Equal("2,1", selected());
		}

		// A click and a Shift+click select the range between: all nine cells of a 3x3 table, the middle one
		// touching no edge, merge into one cell spanning three columns and three rows.
		[Fact]
		public void ShiftClickedRangeOfAllCells_MergesIntoOne()
		{
			var popup = (PopupViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(PopupViewModel));
			var page = new StatPageViewModel(new StatPage { StatPageItems = { new StatPageItem { Content = new StatsTable(3, 3) } } }, new UndoRedoManager(), popup);
			var table = (StatsTableViewModel)page.StatPageItems[0].Content;
			page.OnSelectionInitiated(new SelectionInitiatedArgs(table.Cells.Single(x => x.Column == 0 && x.Row == 0), false, false, false));
			page.OnSelectionInitiated(new SelectionInitiatedArgs(table.Cells.Single(x => x.Column == 2 && x.Row == 2), false, true, false));
			Assert.Equal(9, table.SelectedCells.Count);
			Assert.True(table.MergeCellsCommand.CanExecute(null));

			table.MergeCellsCommand.Execute(null);
			Assert.Equal((3, 3), table.Cells.Where(x => x.Visibility == System.Windows.Visibility.Visible).Select(x => (x.ColumnSpan, x.RowSpan)).Single());
		}

		// Ctrl+C of two cells away from the top-left corner, then the popup's model taken (as a save does), then Ctrl+V at
		// the first cell: the copies land in a row put in there, and the table's own cells move down whole. A paste at the
		// right edge widens the table to hold it, and a copied style pastes onto the one focused cell.
		[Fact]
		public void CopiedCellsAwayFromTheCorner_PasteAtTheFocusedCell()
		{
			ModelModule.LoadProtoMetadata();
			var texts = "a b c d e f".Split(' ');
			var popup = (PopupViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(PopupViewModel));
			var page = new StatPageViewModel(new StatPage { StatPageItems = { new StatPageItem { Content = new StatsTable(3, 2,
				texts.Select((t, i) => new StatsTableCell { Column = i % 3, Row = i / 3, ColumnSpan = 1, RowSpan = 1, Content = new TextCellContent { Text = t } })) } } }, new UndoRedoManager(), popup);
			var table = (StatsTableViewModel)page.StatPageItems[0].Content;
			void Click(int column, int row, bool shift = false) => page.OnSelectionInitiated(new SelectionInitiatedArgs(table.Cells.Single(x => x.Column == column && x.Row == row), false, shift, false));
			Func<string> layout = () => string.Join(" ", table.GetModel().Cells.OrderBy(x => x.Row).ThenBy(x => x.Column).Select(x => $"{x.Column},{x.Row}:{((TextCellContent)x.Content).Text}"));

			Click(1, 1);
			Click(2, 1, shift: true);
			table.CopyCommand.Execute(null);
			Assert.Equal("0,0:a 1,0:b 2,0:c 0,1:d 1,1:e 2,1:f", layout());

			Click(0, 0);
			table.PasteCommand.Execute(null);
			Assert.Equal("0,0:e 1,0:f 2,0: 0,1:a 1,1:b 2,1:c 0,2:d 1,2:e 2,2:f", layout());

			Click(2, 0);
			table.PasteCommand.Execute(null);
			Assert.Equal((4, "0,0:e 1,0:f 2,0:e 3,0:f"), (table.ColumnsCount, string.Join(" ", layout().Split(' ').Take(4))));

			table.Cells.Single(x => x.Column == 0 && x.Row == 1).AlignmentDialog.Align(System.Windows.VerticalAlignment.Top, System.Windows.HorizontalAlignment.Right);
			Click(0, 1);
			table.CopyStyleCommand.Execute(null);
			Click(1, 1);
			table.PasteStyleCommand.Execute(null);
			Assert.Equal(System.Windows.HorizontalAlignment.Right, table.Cells.Single(x => x.Column == 1 && x.Row == 1).GetStyle().HorizontalAlignment);
		}

		// Delete columns of two selected cells (and likewise rows): both columns go with their cells, the others close up,
		// and a cell spanning deleted places shrinks by one for each. Undoing the delete of the column (row) where a merged
		// cell starts gives it back its own span; an inserted column (row) is empty, and a merged cell across it widens.
		[Fact]
		public void DeleteTwoColumns_RemovesBothAndClosesUp()
		{
			// Cells c0..c4 in a line and beside it one cell spanning the first three places; across, or (rows) down.
			StatsTableCell Cell(bool rows, int along, int across, int span, string text) => rows
				? new StatsTableCell { Column = across, Row = along, ColumnSpan = 1, RowSpan = span, Content = new TextCellContent { Text = text } }
				: new StatsTableCell { Column = along, Row = across, ColumnSpan = span, RowSpan = 1, Content = new TextCellContent { Text = text } };
			StatsTableViewModel Table(bool rows) => new StatsTableViewModel(new StatsTable(rows ? 2 : 5, rows ? 5 : 2,
				Enumerable.Range(0, 5).Select(i => Cell(rows, i, 0, 1, "c" + i)).Concat(new[] { Cell(rows, 0, 1, 3, "wide") })), new UndoRedoManager(), null);
			StatsTableViewModel table = null;
			Func<string> layout = () => string.Join(" ", table.Cells.OrderBy(x => x.Row).ThenBy(x => x.Column)
				.Select(x => $"{x.Column},{x.Row}:{(x.GetModel().Content as TextCellContent)?.Text}{(x.ColumnSpan > 1 || x.RowSpan > 1 ? $"/{x.ColumnSpan}x{x.RowSpan}" : "")}"));

			table = Table(rows: false);
			table.DeleteColumns(new List<int> { 1, 2 });
			Assert.Equal("0,0:c0 1,0:c3 2,0:c4 0,1:wide 1,1: 2,1:", layout());

			table = Table(rows: true);
			table.DeleteRows(new List<int> { 3, 1 });
			Assert.Equal("0,0:c0 1,0:wide/1x2 0,1:c2 0,2:c4 1,2:", layout());

			table = Table(rows: false);
			table.DeleteColumn(0);
			table.UndoRedoManager.Undo();
			Assert.Equal("0,1:wide/3x1", layout().Split(' ')[5]);
			table.AddColumn(1);
			Assert.Equal("0,0:c0 1,0: 2,0:c1 3,0:c2 4,0:c3 5,0:c4 0,1:wide/4x1 4,1: 5,1:", layout());

			table = Table(rows: true);
			table.DeleteRow(0);
			table.UndoRedoManager.Undo();
			Assert.Equal("1,0:wide/1x3", layout().Split(' ')[1]);
			table.AddRow(1);
			Assert.Equal("0,0:c0 1,0:wide/1x4 0,1: 0,2:c1 0,3:c2 0,4:c3 1,4: 0,5:c4 1,5:", layout());
		}
	}
}
