/*
 * A view model for a postflop diagram placed inside a stats table cell. SetModel copies the
 * model's filter id and display flags in, and GetModel writes them back out. Setting FilterId also
 * looks up the filter to refresh FilterName. A drag resize runs in order: OnDragStarted seeds the
 * bounds from the current size, then each OnDragDelta moves and clamps them within the parent
 * cell's limits and derives the margin, then OnDragCompleted resets the margin and highlight
 * inside one undo transaction. Filter and parent-cell changes push undo operations that restore
 * the old value, and a dropped filter, or a cell whose content holds filters, sets the filter.
 */
using System;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class PostflopDiagramCellContentViewModel: ViewModelBase<PostflopDiagramCellContent>, IDragObserverViewModel, IResizableCellContent, IFilterContainer,
		IDropReceiver<Filter>, IDropReceiver<StatsTableCellViewModel>
	{
		/// <summary>
		/// Receives the undo entries from SetParentCell and SetFilter, and is wrapped by the
		/// transaction in OnDragCompleted.
		/// </summary>
		private readonly UndoRedoManager undoRedoManager;
		private StatsTableCellViewModel parentCell;

		/// <summary>
		/// The setter assigns directly and records nothing; SetParentCell is the path that can be
		/// undone.
		/// </summary>
		public StatsTableCellViewModel ParentCell
		{
			get { return this.parentCell; }
			set { this.parentCell = value; }
		}

		/// <summary>
		/// Created once in the constructor with this instance, then told about drag start, each
		/// delta and completion.
		/// </summary>
		private readonly IDragObserver dragObserver;
		private int filterId;
		private Thickness containerMargin;
		private RectViewModel resizingContainerBounds;
		private RectViewModel highlightingRectBounds;
		private bool isVertical;
		private bool showPercents;
		private bool showHandsCount;
		private bool showWeakHandsPercent;
		private bool indicatorsHasEqualSizes;
		private bool divideValuesByWtsd;
		private string filterName;

		/// <summary>
		/// The diagram in cell; changes go to undoRedoManager.
		/// </summary>
		public PostflopDiagramCellContentViewModel(PostflopDiagramCellContent model, StatsTableCellViewModel cell, UndoRedoManager undoRedoManager, bool setModel)
			: base(model, false, cell)
		{
			this.undoRedoManager = undoRedoManager;
			this.parentCell = cell;
			this.dragObserver = new PostflopDiagramDragObserver(this);
			// Starts as a zero-size rect at the origin, so the property is never null before the
			// first drag.
			this.HighlightingRectBounds = new RectViewModel(new Rect());
			// When setModel is false, the flags keep their defaults and FilterName stays null
			// until SetModel is called.
			if (setModel)
			{
				this.SetModel(model);
			}
		}

		/// <summary>
		/// Order matters for the exclusive pair: if the model has both ShowPercents and
		/// ShowHandsCount true, ShowPercents is set first and then cleared when ShowHandsCount is
		/// set. The result is percents false and count true.
		/// </summary>
		public override void SetModel(PostflopDiagramCellContent model)
		{
			this.FilterId = model.FilterId;
			this.IsVertical = model.IsVertical;
			this.ShowPercents = model.ShowPercents;
			this.ShowHandsCount = model.ShowHandsCount;
			this.ShowWeakHandsPercent = model.ShowWeakHandsPercent;
			this.IndicatorsHasEqualSizes = model.IndicatorsHasEqualSizes;
			this.DivideValuesByWtsd = model.DivideValuesByWtsd;
		}

		/// <summary>
		/// Fills the caller's instance and returns it, pushing nothing to undo; FilterName and the
		/// drag-only properties are not written.
		/// </summary>
		public override PostflopDiagramCellContent GetModel(PostflopDiagramCellContent model)
		{
			model.FilterId = this.FilterId;
			model.IsVertical = this.IsVertical;
			model.ShowPercents = this.ShowPercents;
			model.ShowHandsCount = this.ShowHandsCount;
			model.ShowWeakHandsPercent = this.ShowWeakHandsPercent;
			model.IndicatorsHasEqualSizes = this.IndicatorsHasEqualSizes;
			model.DivideValuesByWtsd = this.DivideValuesByWtsd;
			return model;
		}

		public int FilterId
		{
			get { return this.filterId; }
			set
			{
				this.filterId = value;
				// When the lookup yields null, FilterName becomes null.
				var filter = value.GetEntity<Filter>();
				this.FilterName = filter?.Name;
				this.RaisePropertyChanged(nameof(this.FilterId));
			}
		}

		/// <summary>
		/// This and the next two properties hold drag layout state only and are never copied by
		/// SetModel or GetModel.
		/// </summary>
		[CompareIgnore]
		public Thickness ContainerMargin
		{
			get { return this.containerMargin; }
			set
			{
				this.containerMargin = value;
				this.RaisePropertyChanged(nameof(this.ContainerMargin));
			}
		}

		[CompareIgnore]
		public RectViewModel ResizingContainerBounds
		{
			get { return this.resizingContainerBounds; }
			set
			{
				this.resizingContainerBounds = value;
				this.RaisePropertyChanged(nameof(this.ResizingContainerBounds));
			}
		}

		[CompareIgnore]
		public RectViewModel HighlightingRectBounds
		{
			get { return this.highlightingRectBounds; }
			set
			{
				this.highlightingRectBounds = value;
				this.RaisePropertyChanged(nameof(this.HighlightingRectBounds));
			}
		}

		public void SetParentCell(StatsTableCellViewModel cell)
		{
			var oldParentCell = this.ParentCell;
			// The undo operation calls this same method with the old cell, so undoing goes through
			// the same path.
			this.undoRedoManager.Push(new UndoRedoOperation<PostflopDiagramCellContentViewModel>(x => x.SetParentCell(oldParentCell)), this, "");
			this.ParentCell = cell;
		}

		public bool IsVertical
		{
			get { return this.isVertical; }
			set
			{
				this.isVertical = value;
				this.RaisePropertyChanged(nameof(this.IsVertical));
			}
		}

		public bool ShowPercents 
		{
			get { return this.showPercents; }
			set
			{
				this.showPercents = value;
				// Only a true value clears the other flag, so the mutual reset stops after one
				// step and both flags can be false.
				if (value)
					this.ShowHandsCount = false;
				this.RaisePropertyChanged(nameof(this.ShowPercents));
			}
		}

		public bool ShowHandsCount
		{
			get { return this.showHandsCount; }
			set
			{
				this.showHandsCount = value;
				if (value)
					this.ShowPercents = false;

				this.RaisePropertyChanged(nameof(this.ShowHandsCount));
			}
		}

		public bool ShowWeakHandsPercent
		{
			get { return this.showWeakHandsPercent; }
			set
			{
				this.showWeakHandsPercent = value;
				this.RaisePropertyChanged(nameof(this.ShowWeakHandsPercent));
			}
		}

		public bool IndicatorsHasEqualSizes
		{
			get { return this.indicatorsHasEqualSizes; }
			set
			{
				this.indicatorsHasEqualSizes = value;
				this.RaisePropertyChanged(nameof(this.IndicatorsHasEqualSizes));
			}
		}

		public bool DivideValuesByWtsd
		{
			get { return this.divideValuesByWtsd; }
			set
			{
				this.divideValuesByWtsd = value;
				this.RaisePropertyChanged(nameof(this.DivideValuesByWtsd));
			}
		}

		public string FilterName
		{
			get { return this.filterName; }
			set
			{
				this.filterName = value;
				this.RaisePropertyChanged(nameof(this.FilterName));
			}
		}

		public void OnDragStarted(double actualWidth, double actualHeight)
		{
			this.dragObserver.OnDragStarted();
			// The margin is zeroed and the bounds set to the full current size, at 0,0 relative to
			// the cell, so that deltas start from the visible rect.
			this.ContainerMargin = default(Thickness);
			this.ResizingContainerBounds = new RectViewModel(new Rect(0, 0, actualWidth, actualHeight));
		}

		public void OnDragCompleted()
		{
			// Whatever the observer's completion pushes, together with the resets, happens under
			// one transaction.
			using (new UndoTransaction(this.undoRedoManager, "PostlopDiagram.OnDragCompleted"))
			{
				this.dragObserver.OnDragCompleted();
				this.ContainerMargin = default(Thickness);
				this.HighlightingRectBounds = new RectViewModel(new Rect());
			}
		}

		public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
		{
			// A thumb stretched on either axis gives no resize.
			if (thumbHorizontalAlignment == HorizontalAlignment.Stretch)
				return;
			if (thumbVerticalAlightment == VerticalAlignment.Stretch)
				return;

			var deltaSize = ResizingHelper.GetShiftDeltaSize(shiftX, shiftY, thumbHorizontalAlignment, thumbVerticalAlightment);
			var minResizingContainerBounds = this.ParentCell.GetMinResizingContainerBounds();
			var maxResizingContainerBounds = this.ParentCell.GetMaxResizingContainerBounds();
			// Width and height are floored at 0 before clamping.
			var newCurrent = new Rect(
				this.ResizingContainerBounds.X + deltaSize.X,
				this.ResizingContainerBounds.Y + deltaSize.Y,
				Math.Max(0, this.ResizingContainerBounds.Width + deltaSize.Width),
				Math.Max(0, this.ResizingContainerBounds.Height + deltaSize.Height)
			);
			// Each component is clamped on its own between the parent cell's min and max; if a min
			// exceeds its max, the max wins. Example: min width 20, max width 200, new width 250
			// gives 200.
			this.ResizingContainerBounds = new RectViewModel(new Rect(
				Math.Min(maxResizingContainerBounds.X, Math.Max(minResizingContainerBounds.X, newCurrent.X)),
				Math.Min(maxResizingContainerBounds.Y, Math.Max(minResizingContainerBounds.Y, newCurrent.Y)),
				Math.Min(maxResizingContainerBounds.Width, Math.Max(minResizingContainerBounds.Width, newCurrent.Width)),
				Math.Min(maxResizingContainerBounds.Height, Math.Max(minResizingContainerBounds.Height, newCurrent.Height))
			));
			// Right and bottom margins are what remains of the cell past the rect. Example: cell
			// width 100, X 10, width 60 gives left 10 and right 30; a rect wider than the cell
			// gives a negative margin.
			this.ContainerMargin = new Thickness(
				this.ResizingContainerBounds.X,
				this.ResizingContainerBounds.Y,
				-this.ResizingContainerBounds.X - this.ResizingContainerBounds.Width + this.ParentCell.ActualWidth,
				-this.ResizingContainerBounds.Y - this.ResizingContainerBounds.Height + this.ParentCell.ActualHeight
			);
			// Notified only after bounds and margin hold their new values.
			this.dragObserver.OnDragDelta();
		}

		public void SetFilter(Filter filter)
		{
			// The old id is captured before the change so the undo operation can look the filter
			// up again by id.
			var filterIdBuf = this.FilterId;
			this.undoRedoManager.Push(new UndoRedoOperation<PostflopDiagramCellContentViewModel>(x => x.SetFilter(filterIdBuf.GetEntity<Filter>())), this, "PostflopDiagram.SetFilter");
			// A null filter stores id 0. The next line then overwrites the name that the FilterId
			// setter looked up with the passed object's name.
			this.FilterId = filter?.Id ?? 0;
			this.FilterName = filter?.Name;
		}

		/// <summary>
		/// A dragged filter is always accepted; all highlights in the parent table are cleared
		/// first.
		/// </summary>
		public bool OnDragOver(Filter obj)
		{
			this.ParentCell.ParentTable.UnhighlightAllCells();

			return true;
		}

		public void Receive(Filter filter)
		{
			this.SetFilter(filter);
		}

		public bool OnDragOver(StatsTableCellViewModel cell)
		{
			this.ParentCell.ParentTable.UnhighlightAllCells();

			// A dragged cell is accepted only if its content implements
			// IMultiEntityContainer<Filter>.
			return cell.Content is IMultiEntityContainer<Filter>;
		}

		public void Receive(StatsTableCellViewModel cell)
		{
			// Goes through SetFilter, so a dropped cell's filter can be undone like any other.
			this.SetFilter(cell.GetFilterId().GetEntity<Filter>());
		}
	}
}
