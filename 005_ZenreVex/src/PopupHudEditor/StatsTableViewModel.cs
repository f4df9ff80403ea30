/*
 * Wraps a StatsTable model for the popup HUD editor: SetModel loads the model's cells and copies
 * its row count, column count and table-display flag into notifying properties. GetModel writes
 * the same values back and derives the hero flag from the cells. Each settable property raises a
 * property-changed notification on every assignment. The FocusedCell setter also raises focus
 * events, but only when the focused cell actually changes. Editing commands are exposed as
 * settable properties, none of which is assigned here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        public readonly UndoRedoManager UndoRedoManager;
        public event Action<StatsTableCellViewModel> PreviewCellDeleted;
        /// <summary>
        /// Invoked directly by the FocusedCell setter when a non-null cell gains focus. A handler
        /// must therefore be attached before focus first changes, or the invocation throws
        /// NullReferenceException.
        /// </summary>
        public event Action<StatsTableCellViewModel> GotFocusedCell;
        /// <summary>
        /// Invoked directly by the FocusedCell setter only when focus is cleared to null. It
        /// receives the cell that had focus, which may itself be null if nothing was focused
        /// before.
        /// </summary>
        public event Action<StatsTableCellViewModel> LostFocusedCell;
        public event Action<StatsTableCellViewModel> CellAdded;
        public event Action<StatsTableCellViewModel> CellRemoved; 
        private List<StatsTableCellViewModel> _highlightedCells;
        public List<StatsTableCellViewModel> HighlightedCells;

        private bool _needToSelectVisible;
        private ObservableCollection<StatsTableCellViewModel> _cells;
        /// <summary>
        /// Cells are loaded in the model's list order before the grid dimensions are copied. For a
        /// model with 6 cells, 2 rows and 3 columns, all 6 cells go through LoadCell, then
        /// RowsCount becomes 2 and ColumnsCount becomes 3.
        /// </summary>
        public override void SetModel(StatsTable model)
        {
            model.Cells.ForEach(LoadCell);
            RowsCount = model.RowCount;
            ColumnsCount = model.ColumnCount;
            DisplayAsTableInHud = model.DisplayAsTableInHud;
        }

        /// <summary>
        /// Fills in and returns the same instance that was passed in, replacing its cell list with
        /// freshly converted cells.
        /// </summary>
        public override StatsTable GetModel(StatsTable model)
        {
            model.Cells = Cells.Select(x => x.GetModel()).ToList();

            model.RowCount = RowsCount;
            model.ColumnCount = ColumnsCount;
            model.DisplayAsTableInHud = DisplayAsTableInHud;
            // ShowOnHero is true when at least one cell has ShowOnlyOnHero set. It is false when
            // no cell does, including when there are no cells at all.
            model.ShowOnHero = model.Cells.Any(x => x.ShowOnlyOnHero);

            return model;
        }

        public ObservableCollection<StatsTableCellViewModel> Cells
        {
            get { return _cells; }
            set { _cells = value; RaisePropertyChanged("Cells"); }
        }

        private int _rowsCount;

        public int RowsCount
        {
            get { return _rowsCount; }
            set { _rowsCount = value; RaisePropertyChanged("RowsCount"); }
        }

        private int _columnsCount;

        public int ColumnsCount
        {
            get { return _columnsCount; }
            set { _columnsCount = value; RaisePropertyChanged("ColumnsCount"); }
        }

        private ObservableCollection<StatsTableCellViewModel> _selectedCells;
        public ObservableCollection<StatsTableCellViewModel> SelectedCells
        {
            get { return _selectedCells; }
            set { _selectedCells = value; RaisePropertyChanged("SelectedCells"); }
        }

        private StatsTableCellViewModel _focusedCell;
        public StatsTableCellViewModel FocusedCell
        {
            get { return _focusedCell; }
            set
            {
                // The change check and the previous value are captured before the field is
                // overwritten, so the events get the right cells. For example, A to null raises
                // LostFocusedCell(A). A to B raises only GotFocusedCell(B), with no lost event for
                // A. Assigning A again while A is focused raises neither event.
                var hasChanged = _focusedCell != value;
                var lastFocused = _focusedCell;
                _focusedCell = value;
                if (hasChanged)
                {
                    if (value != null)
                    {
                        GotFocusedCell(value);
                    }
                    else
                    {
                        LostFocusedCell(lastFocused);
                    }
                }

                // This notification is raised even when the value did not change.
                RaisePropertyChanged("FocusedCell");
            }
        }

        private AlignmentDialogViewModel _alignmentDialog;
        public AlignmentDialogViewModel AlignmentDialog
        {
            get { return _alignmentDialog; }
            set { _alignmentDialog = value; RaisePropertyChanged("AlignmentDialog"); }
        }

        private bool _isSelectionEmpty;
        public bool IsSelectionEmpty
        {
            get { return _isSelectionEmpty; }
            set { _isSelectionEmpty = value; RaisePropertyChanged("IsSelectionEmpty"); }
        }

        private bool _displayAsTableInHud;
        public bool DisplayAsTableInHud
        {
            get { return _displayAsTableInHud; }
            set { _displayAsTableInHud = value; RaisePropertyChanged("DisplayAsTableInHud"); }
        }

        
        [UndoRedoTestIgnore]
        public double ActualWidth
        {
            get { return _actualWidth; }
            set { _actualWidth = value; RaisePropertyChanged("ActualWidth"); }
        }
        
        [UndoRedoTestIgnore]
        public double ActualHeight
        {
            get { return _actualHeight; }
            set { _actualHeight = value; RaisePropertyChanged("ActualHeight"); }
        }

        private double _actualWidth;
        
        private double _actualHeight;

        /// <summary>
        /// Row and column commands, clipboard commands, merge commands and style commands are
        /// untyped ICommand properties. SetAlignmentCommand, CreateFilterCommand and
        /// CreateBadgeCommand are typed RelayCommands that take an Alignment or a cell as their
        /// parameter.
        /// </summary>
        public ICommand DeleteRowCommand { get; set; }
        public ICommand DeleteColumnCommand { get; set; }
        public ICommand DeleteRowsCommand { get; set; }
        public ICommand DeleteColumnsCommand { get; set; }
        public ICommand AddColumnLeftCommand { get; set; }
        public ICommand AddColumnRightCommand { get; set; }
        public ICommand AddRowAboveCommand { get; set; }
        public ICommand AddRowBelowCommand { get; set; }
        public ICommand CopyCommand { get; set; }
        public ICommand CutCommand { get; set; }
        public ICommand PasteCommand { get; set; }
        public ICommand MergeCellsCommand { get; set; }
        public ICommand UnmergeCellsCommand { get; set; }
        public RelayCommand<Alignment> SetAlignmentCommand { get; set; }
        public ICommand CopyStyleCommand { get; set; }
        public ICommand PasteStyleCommand { get; set; }
        public ICommand ClearCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> CreateFilterCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> CreateBadgeCommand { get; set; }

    }
}
