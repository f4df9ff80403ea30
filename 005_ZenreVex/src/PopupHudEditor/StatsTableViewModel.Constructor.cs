using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using Common;
using ZenreVex.Model;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        /// <summary>
        /// Cells showing the drag feedback of a postflop diagram dragged over the table.
        /// </summary>
        private List<StatsTableCellViewModel> dragFeedbackCells = new List<StatsTableCellViewModel>();

        /// <summary>
        /// Set while an alignment change is applied to the selected cells.
        /// </summary>
        private bool isApplyingAlignment;

        /// <summary>
        /// The cells are loaded from the model without undo steps; every change made afterwards
        /// goes to undoRedoManager.
        /// </summary>
        public StatsTableViewModel(StatsTable model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            GotFocusedCell += delegate { };
            LostFocusedCell += delegate { };
            HighlightedCells = new List<StatsTableCellViewModel>();
            Cells = new ObservableCollection<StatsTableCellViewModel>();
            SelectedCells = new ObservableCollection<StatsTableCellViewModel>();
            SelectedCells.CollectionChanged += onSelectedCellsChanged;
            IsSelectionEmpty = true;
            CreateNewDialog();
            InitCommands();
            SetModel(model);
        }

        /// <summary>
        /// Told before a cell leaves the table.
        /// </summary>
        private void OnPreviewCellDeleted(StatsTableCellViewModel cell)
        {
            PreviewCellDeleted?.Invoke(cell);
        }

        /// <summary>
        /// Told after a cell was put into the table or taken out of it.
        /// </summary>
        private void OnCellAddedOrRemoved(StatsTableCellViewModel cell)
        {
            if (Cells.Contains(cell))
                CellAdded?.Invoke(cell);
            else
                CellRemoved?.Invoke(cell);
        }

        private void OnCellDisplayOptionsChanged(StatsTableCellViewModel cell)
        {
            if (cell.IsSelected)
                UpdateDisplayOptionsMarkerOnSelection();
        }

        /// <summary>
        /// Edit and clone act on the entity (filter, expression stat, badge) the cell shows.
        /// </summary>
        private bool contentCanExecute(StatsTableCellViewModel cell)
        {
            return cell?.Content is IStatCellContentViewModel;
        }

        /// <summary>
        /// The inclusive ranges start1..end1 and start2..end2 share at least one index.
        /// </summary>
        private static bool AreRangesOverlapping(int start1, int end1, int start2, int end2)
        {
            return start1 <= end2 && start2 <= end1;
        }

        private bool MassCloneCanExecute()
        {
            return GetSelectedFilterIds().Any(x => x != 0);
        }
    }
}
