/*
 * Builds the stats table's editing commands and runs their handlers for paste, inserting existing
 * entities, creating new entities and adding a postflop diagram. InitCommands binds each command
 * property to a handler and usually to a can-execute predicate. Handlers work on the cell passed
 * as the command parameter, or on the table's buffer data and focused cell. Paste reads shared
 * buffer data and, for a cut, also cleans up the source cells in the table they came from, all
 * inside one undo transaction. Insert handlers open a search dialog and leave the cell alone when
 * it returns null. Create handlers build a new entity through a factory, put it in the cell and
 * then open its editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        #region Public Properties

        /// <summary>
        /// Create expression stat command, used for toolbar button
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> CreateExpressionStatCommand { get; set; }

        /// <summary>
        /// Insert existing filter into cell
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> InsertFilterCommand { get; set; }

        /// <summary>
        /// Insert existing badge into cell
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> InsertBadgeCommand { get; set; }

        /// <summary>
        /// Insert existing expression stat into cell
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> InsertExpressionStatCommand { get; set; }

        /// <summary>
        /// Clone command for IMassCloneable
        /// </summary>
        public ICommand MassCloneCommand {
            // A new RelayCommand is built on every read, so two reads of this property return
            // different instances that share the same execute and can-execute methods.
            get { return new RelayCommand(MassCloneExecute, MassCloneCanExecute); }
        }

        /// <summary>
        /// Clone Filter
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> CloneCommand { get; set; }

        /// <summary>
        /// Clone Filter and replace it in table with clone
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> CloneAndReplaceCommand { get; set; }

        /// <summary>
        /// Edit Badge or Filter
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> EditCommand { get; set; }

        /// <summary>
        /// Add postflop diagrams
        /// </summary>
        public ICommand AddPostflopDiagramCommand { get; set; }

        /// <summary>
        /// Add note icon
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> AddNotesIconCommand { get; set; }

        /// <summary>
        /// Add player nickname
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> AddNicknameCommand { get; set; }

        /// <summary>
        /// Add cash win rate
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> AddCashWinRateCommand { get; set; }

        /// <summary>
        /// Add stacksize
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> AddStacksizeCommand { get; set; }

        /// <summary>
        /// Add effective stacksize
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> AddEffStacksizeCommand { get; set; }

        /// <summary>
        /// Add Effective stacksize VS Hero cell
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> AddEffStacksizeVsHeroCommand { get; set; }

        /// <summary>
        /// Add hands counter
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> AddHandsCounterCommand { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Assigns the command instances. The settable command properties declared in this file
        /// stay null until it runs, so bindings that read them earlier get nothing.
        /// </summary>
        private void InitCommands()
        {
            DeleteRowCommand = new RelayCommand(DeleteRowExecute, CanDeleteSelectedRows);
            DeleteColumnCommand = new RelayCommand(DeleteColumnExecute, CanDeleteSelectedColumns);
            DeleteRowsCommand = new RelayCommand(DeleteSelectedRows, CanDeleteSelectedRows);
            DeleteColumnsCommand = new RelayCommand(DeleteSelectedColumns, CanDeleteSelectedColumns);
            AddColumnLeftCommand = new RelayCommand(AddColumnBeforeSelected, CanAddColumnBeforeSelected);
            AddColumnRightCommand = new RelayCommand(AddColumnAfterSelected, CanAddColumnAfterSelected);
            AddRowAboveCommand = new RelayCommand(AddRowBeforeSelected, CanAddRowBeforeSelected);
            AddRowBelowCommand = new RelayCommand(AddRowAfterSelected, CanAddRowAfterSelected);
            CopyCommand = new RelayCommand(CopySelectedCells, CanCopySelectedCells);
            CutCommand = new RelayCommand(OnPasteSelectedCells, CanPasteSelectedCells);
            PasteCommand = new RelayCommand(PasteExecute, CanPasteCellStyle);
            MergeCellsCommand = new RelayCommand(MergeSelectedCells, CanUnmergeSelectedCells);
            UnmergeCellsCommand = new RelayCommand(UnmergeSelectedCells, IsSelectedCellsHaveRectangleShape);
            CopyStyleCommand = new RelayCommand(CopyStyleExecute, CanPasteContent);
            PasteStyleCommand = new RelayCommand(PasteStyleExecute, CanApplySelectedCellsStyle);
            ClearCommand = new RelayCommand(ClearCells, CanClearSelectedCells);
            // Aligns every selected cell, as one undo step.
            SetAlignmentCommand = new RelayCommand<Alignment>(alignment =>
            {
                // The command is enabled only for a non-null Alignment with at least one selected
                // cell, so this body never receives a null alignment.
                using (new UndoTransaction(UndoRedoManager, "Set alignment"))
                    SelectedCells.ForEach(x => x.SetAlignment(alignment.Horizontal, alignment.Vertical));
            }, alignment => alignment != null && SelectedCells.Count > 0);

            // Uses CanCreateSpan, the same predicate as the create, insert and hands-counter
            // commands, so all of these turn on and off together.
            AddPostflopDiagramCommand = new RelayCommand(AddPostflopDiagramExecute, CanCreateSpan);

            CreateFilterCommand = new RelayCommand<StatsTableCellViewModel>(CreateFilterExecute, CanCreateSpan);
            CreateBadgeCommand = new RelayCommand<StatsTableCellViewModel>(CreateBadgeExecute, CanCreateSpan);
            CreateExpressionStatCommand = new RelayCommand<StatsTableCellViewModel>(CreateExpressionStatExecute, CanCreateSpan);

            InsertFilterCommand = new RelayCommand<StatsTableCellViewModel>(InsertFilterExecute, CanCreateSpan);
            InsertBadgeCommand = new RelayCommand<StatsTableCellViewModel>(InsertBadgeExecute, CanCreateSpan);
            InsertExpressionStatCommand = new RelayCommand<StatsTableCellViewModel>(InsertExpressionStatExecute, CanCreateSpan);

            // These three forward to the command of the same name on the cell's content. When the
            // content is not an IStatCellContentViewModel, the null-conditional turns the call
            // into a no-op. Whether they are enabled depends on contentCanExecute.
            EditCommand = new RelayCommand<StatsTableCellViewModel>(c => (c.Content as IStatCellContentViewModel)?.EditCommand.Execute(null), contentCanExecute);
            CloneCommand = new RelayCommand<StatsTableCellViewModel>(c => (c.Content as IStatCellContentViewModel)?.CloneCommand.Execute(null), contentCanExecute);
            CloneAndReplaceCommand = new RelayCommand<StatsTableCellViewModel>(c => (c.Content as IStatCellContentViewModel)?.CloneAndReplaceCommand.Execute(null), contentCanExecute);
            // Replaces the cell's content at once with a fresh notes-icon view model chosen by
            // EditorFactory, without any search dialog or editor.
            AddNotesIconCommand = new RelayCommand<StatsTableCellViewModel>(c => c.SetContent(EditorFactory.GetViewModel(new NotesIconCellContent(), UndoRedoManager, c)));
            AddNicknameCommand = new RelayCommand<StatsTableCellViewModel>(OnCreateNicknameFilter);
            AddCashWinRateCommand = new RelayCommand<StatsTableCellViewModel>(OnCreateWinrateFilter);
            AddStacksizeCommand = new RelayCommand<StatsTableCellViewModel>(OnCreateStacksizeFilter);
            AddEffStacksizeCommand = new RelayCommand<StatsTableCellViewModel>(OnCreateEffStacksizeFilter);
            AddEffStacksizeVsHeroCommand = new RelayCommand<StatsTableCellViewModel>(OnCreateEffStacksizeVsHeroFilter);
            AddHandsCounterCommand = new RelayCommand<StatsTableCellViewModel>(AddHandsCounterExecute, CanCreateSpan);
        }

        /// <summary>
        /// Pastes the buffered cells at the table's target. If the data was cut, it then empties,
        /// unmerges and resets the source cells in their original table.
        /// </summary>
        public void PasteExecute()
        {
            // A null result means the buffer holds no cell data, so the method returns before
            // opening a transaction.
            CopyStatsTableCellsData copiedCells = ZenreVex.Common.Buffer.GetData<CopyStatsTableCellsData>();

            if (copiedCells == null)
                return;

            // One transaction covers both the paste and the cut cleanup, so a single undo brings
            // back both the target cells and the source cells.
            using (var transaction = new UndoTransaction(UndoRedoManager, nameof(PasteExecute))) {
                PasteCells(copiedCells.Cells);

                if (copiedCells.ToCut) {
                    List<StatsTableCellViewModel> cellsToMerge = new List<StatsTableCellViewModel>();

                    foreach (var cell in copiedCells.Cells) {
                        // Copied cell coordinates are relative to the copied block, and the stored
                        // initial offsets map them back to the source table. For example, column
                        // 1, row 0 from a block that started at column 3, row 2 gives GetCell(4,
                        // 2). Positions that return null are skipped.
                        StatsTableCellViewModel actualCell = copiedCells.ParentTable.GetCell(cell.Column + copiedCells.InitialColumnInParentTable, cell.Row + copiedCells.InitialRowInParentTable);

                        if (actualCell != null)
                            cellsToMerge.Add(actualCell);
                    }


                    // The source cells are cleared first, then unmerged. After that their font
                    // options and sizes are reset, so the cut area goes back to a plain state.
                    copiedCells.ParentTable.ClearCells(cellsToMerge);
                    copiedCells.ParentTable.UnmergeCells(cellsToMerge);
                    // The as-cast yields null for content without templatable font options, and
                    // OfType drops those nulls, so only supporting content gets
                    // ResetFontOptions(false).
                    cellsToMerge.Select(cmv => cmv.Content as IHasTemplatableFontOptionsViewModel).OfType<IHasTemplatableFontOptionsViewModel>().ForEach(fovm => fovm.ResetFontOptions(false));
                    cellsToMerge.ForEach(cell => cell.HeightAndWidthReset());

                    // Clearing the flag on this data object means the source cleanup above runs at
                    // most once for it, and later pastes of the same object act like copies.
                    copiedCells.ToCut = false;
                }
            }
        }

        #region Insert

        /// <summary>
        /// The search dialog returning null is treated as cancel. Otherwise the chosen filter is
        /// wrapped in a StatCellContent and set as the cell's content with undo support.
        /// </summary>
        public void InsertFilterExecute(StatsTableCellViewModel cell)
        {
            Filter searchedFilter = SearchMultiEntityDialogService.ShowFilterSearchDialog();

            if (searchedFilter == null)
                return;

            cell.SetContent(new FilterCellContentViewModel(new StatCellContent<Filter>(searchedFilter), UndoRedoManager, cell));
        }

        /// <summary>
        /// Unlike the filter and expression-stat inserts, this view model is built with a true flag
        /// and without the UndoRedoManager.
        /// </summary>
        public void InsertBadgeExecute(StatsTableCellViewModel cell)
        {
            Badge searchedBadge = SearchMultiEntityDialogService.ShowSearchDialog<Badge>();

            if (searchedBadge == null)
                return;

            cell.SetContent(new BadgeCellContentViewModel(new BadgeCellContent(searchedBadge), true, cell));
        }

        /// <summary>
        /// Same flow as the filter insert, but the search dialog is typed to ExpressionStat.
        /// </summary>
        public void InsertExpressionStatExecute(StatsTableCellViewModel cell)
        {
            var searchedStat = SearchMultiEntityDialogService.ShowSearchDialog<ExpressionStat>();

            if (searchedStat == null) {
                return;
            }

            cell.SetContent(new ExpressionStatCellContentViewModel(new StatCellContent<ExpressionStat>(searchedStat), UndoRedoManager, cell));
        }

        /// <summary>
        /// Picks a filter through the same search dialog as InsertFilterExecute. The counter
        /// content stores only the filter's Id, not the filter object.
        /// </summary>
        public void AddHandsCounterExecute(StatsTableCellViewModel cell)
        {
            Filter searchedCounterFilter = SearchMultiEntityDialogService.ShowFilterSearchDialog();

            if (searchedCounterFilter == null)
                return;

            cell.SetContent(new HandsCounterCellContentViewModel(new HandsCounterCellContent { FilterId = searchedCounterFilter.Id }, UndoRedoManager, cell));
        }


        #endregion

        #region Create

        /// <summary>
        /// The new filter is linked to the cell by its Id through EntityId before the editor opens.
        /// The cell therefore already refers to it while the user edits it.
        /// </summary>
        public void CreateFilterExecute(StatsTableCellViewModel cell)
        {
            Filter filter = Workflow.Get<Factory<Filter>>().CreateObject();
            cell.SetContent(new FilterCellContentViewModel(new StatCellContent<Filter> { EntityId = filter.Id }, UndoRedoManager, cell));
            EditInService(filter);
        }

        /// <summary>
        /// EditorFactory picks the view model for the badge content. The editor service is then
        /// resolved and shown directly instead of going through EditInService.
        /// </summary>
        public void CreateBadgeExecute(StatsTableCellViewModel cell)
        {
            Badge badge = Workflow.Get<Factory<Badge>>().CreateObject();
            cell.SetContent(EditorFactory.GetViewModel(new BadgeCellContent(badge), UndoRedoManager, cell));
            Workflow.Get<IMultiEntityEditorService<Badge>>().ShowEditor(badge);
        }

        /// <summary>
        /// Same create-then-edit order as the badge: make the entity, set the cell content, then
        /// open the editor for that entity.
        /// </summary>
        public void CreateExpressionStatExecute(StatsTableCellViewModel cell)
        {
            ExpressionStat stat = Workflow.Get<Factory<ExpressionStat>>().CreateObject();
            cell.SetContent(EditorFactory.GetViewModel(new StatCellContent<ExpressionStat>(stat), UndoRedoManager, cell));
            Workflow.Get<IMultiEntityEditorService<ExpressionStat>>().ShowEditor(stat);
        }

        /// <summary>
        /// Resolves the editor service for the entity's type T from Workflow and shows the entity
        /// in it.
        /// </summary>
        private void EditInService<T>(T entity) where T : MultiEntity
        {
            Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(entity);
        }

        #endregion

        #region DropReceiver

        /// <summary>
        /// Reuses the last postflop diagram info stored in ConfigPopupHudEditor and points it at
        /// the focused cell's column and row. It then hands it to Receive, the same entry point
        /// used for drops, so FocusedCell must be set when this runs.
        /// </summary>
        public void AddPostflopDiagramExecute()
        {
            PostflopDiagramDragInfo dragInfo = ConfigPopupHudEditor.I.LastPostflopDiagramInfo.CloneByProto();

            dragInfo.DropColumn = FocusedCell.Column;
            dragInfo.DropRow = FocusedCell.Row;

            Receive(dragInfo);
        }

        #endregion

        #endregion
    }
}
