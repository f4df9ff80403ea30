/*
 * View model for one cell of a stats table grid in the editor. It holds the cell's grid position
 * and spans, content, background, border, padding, alignment and display options, and turns focus,
 * selection and highlight changes into events and border or marker state. SetModel copies a
 * StatsTableCell into these properties with plain assignments, and GetModel writes them back into
 * a model. Each public edit pushes its inverse onto the shared UndoRedoManager before changing
 * anything, and the inverse calls the same method again. Drag and drop of filters, badges,
 * expression stats and other cells replaces the content through those same undoable paths.
 */
namespace ZenreVex.PopupHudEditor
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using global::Common;
	using ZenreVex.Common;
	using ZenreVex.Common.UndoRedo.Zenmenia;
	using ZenreVex.Model;

	public class StatsTableCellViewModel : ViewModelBase<StatsTableCell>, IFocusable<StatsTableCellViewModel>,
	                                       IDropReceiver<Filter>,
	                                       IDropReceiver<Badge>,
	                                       IDropReceiver<ExpressionStat>,
	                                       IHasDisplayOptionsViewModel, ISelectable<StatsTableCellViewModel>, IMultipleDragSource,
	                                       IDropReceiver<StatsTableCellViewModel>,
	                                       IHasIsDisplayOptionsHidden
	{
		/// <summary>
		/// Passed on to the content, background and border view models built here, so their edits
		/// go onto the same undo stack as the cell's own edits.
		/// </summary>
		[CompareIgnore]
		public UndoRedoManager UndoRedoManager;

		/// <summary>
		/// GotFocus, LostFocus and IsHighLightedChanged fire only when the value really changes.
		/// Selected and Unselected fire on every assignment to IsSelected. DisplayOptionsChanged
		/// can fire twice for one Changed event, because two handlers are subscribed to it.
		/// </summary>
		public event Action<StatsTableCellViewModel> GotFocus, LostFocus, Unselected, Selected, DisplayOptionsChanged, IsHighLightedChanged;

		/// <summary>
		/// The cell is shown in parentTable; the model's values are loaded without undo steps.
		/// </summary>
		public StatsTableCellViewModel(StatsTableViewModel parentTable, StatsTableCell model, UndoRedoManager undoRedoManager, bool isSelected)
			: base(model, false, parentTable)
		{
			// The manager must be set before SetModel runs, because SetModel hands it to the
			// content, background and border view models.
			UndoRedoManager = undoRedoManager;
			ParentTable = parentTable;
			// The backing field is set directly, so that building the cell raises no Selected
			// event and does not notify the editor.
			_isSelected = isSelected;
			SetModel(model);
		}

		/// <summary>
		/// Minimum content size for each spanned column. For example, ColumnSpan 2 with left and
		/// right padding of 3 gives MinWidth 25*2+3+3 = 56.
		/// </summary>
		public const double MinContentWidth = 25;
		/// <summary>
		/// Minimum content size for each spanned row. For example, RowSpan 3 with top and bottom
		/// padding of 2 gives MinHeight 19*3+2+2 = 61.
		/// </summary>
		public const double MinContentHeight = 19;

		public bool IsHightlightedUntilMouseLeave = false;

		#region properties

		private int _column;
		public int Column
		{
			get { return _column; }
			set
			{
				_column = value;
				RaisePropertyChanged("Column");
			}
		}

		private int _row;
		public int Row
		{
			get { return _row; }
			set
			{
				_row = value;
				RaisePropertyChanged("Row");
			}
		}

		private int _columnSpan;
		public int ColumnSpan
		{
			get { return _columnSpan; }
			set
			{
				_columnSpan = value;
				// MinWidth is recomputed before the change is announced, so a listener reacting to
				// ColumnSpan already sees the new minimum.
				SetMinWidth();

				RaisePropertyChanged("ColumnSpan");
			}
		}

		private int _rowSpan;
		public int RowSpan
		{
			get { return _rowSpan; }
			set
			{
				_rowSpan = value;
				SetMinHeigth();

				RaisePropertyChanged("RowSpan");
			}
		}

		private bool _isFocused;
		public bool IsFocused
		{
			get { return _isFocused; }
			set
			{
				// Assigning the same value again does nothing, so focus events are not raised
				// twice.
				if (_isFocused == value) return;

				_isFocused = value;
				RaisePropertyChanged("IsFocused");

				if (value)
				{
					GotFocus?.Invoke(this);
					SelectionBorderThickness = new Thickness(1);

					// The marker is shown only when display options differ from the defaults.
					// Reading DisplayOptions here creates that view model if it does not exist
					// yet.
					if (!DisplayOptions.GetModel().IsDefault())
						IsDisplayOptionsMarkerShown = true;
				}
				else
				{
					// Keyboard focus is cleared before LostFocus fires, so handlers never see a
					// cell that has lost focus but still holds keyboard focus.
					HasKeyboardFocus = false;
					LostFocus?.Invoke(this);
					IsDisplayOptionsMarkerShown = false;
					SelectionBorderThickness = new Thickness(0);
				}
			}
		}

		private bool _isSelected;
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				// The new value is stored first; Selected or Unselected then fires, and the editor is
				// told of the selection, on every assignment, even one that repeats the current value.
				// Only the change notification is skipped on a repeat.
				var changed = _isSelected != value;
				_isSelected = value;
				if (value)
				{
					Selected?.Invoke(this);
					// The cell may not sit under an editor, so the lookup can return null. In that
					// case only the Selected event is raised.
					var editorVM = this.FindParent<EditorViewModel>();
					if (editorVM != null)
						editorVM.OnItemInWorkingAreaSelected(this);
				}
				else
				{
					Unselected?.Invoke(this);
				}
				if (!changed) return;

				// The marker stays visible while the cell is still focused, even after it has been
				// unselected.
				if (!IsSelected && !IsFocused)
					IsDisplayOptionsMarkerShown = false;

				RaisePropertyChanged("IsSelected");
			}
		}


		private bool _hasKeyboardFocus;
		public bool HasKeyboardFocus
		{
			get { return _hasKeyboardFocus; }
			set
			{
				if (_hasKeyboardFocus == value) return;
				_hasKeyboardFocus = value;
				RaisePropertyChanged("HasKeyboardFocus");
			}
		}

		public void Select()
		{
			IsSelected = true;
		}

		private ViewModelBase _content;
		public ViewModelBase Content
		{
			get { return _content; }
			set
			{
				// No undo step is pushed here. A null value is allowed and counts as empty in
				// IsEmpty. SetContent is the undoable path.
				_content = value;

				if (_content != null)
					_content.Parent = this;

				RaisePropertyChanged("Content");
			}
		}

		private double _minWidth;
		public double MinWidth
		{
			get { return _minWidth; }
			set
			{
				_minWidth = value;
				RaisePropertyChanged("MinWidth");
			}
		}

		private double _minHeight;
		public double MinHeight
		{
			get { return _minHeight; }
			set
			{
				_minHeight = value;
				RaisePropertyChanged("MinHeight");
			}
		}

		private StatsTableViewModel _parentTable;
		public StatsTableViewModel ParentTable
		{
			get { return _parentTable; }
			set
			{
				_parentTable = value;
				RaisePropertyChanged("ParentTable");
			}
		}

		private Thickness _padding;
		public Thickness Padding
		{
			get { return _padding; }
			set
			{
				_padding = value;
				SetWidthAndHeigth();

				RaisePropertyChanged(nameof(Padding));
			}
		}

		private Thickness _selectionBorderThickness;
		public Thickness SelectionBorderThickness
		{
			get { return _selectionBorderThickness; }
			set
			{
				_selectionBorderThickness = value;
				RaisePropertyChanged("SelectionBorderThickness");
			}
		}

		private AlignmentDialogViewModel _alignmentDialog;
		public AlignmentDialogViewModel AlignmentDialog
		{
			get
			{
				// Created on first read from the model's stored alignment. Its preview event
				// pushes the old alignment onto the undo stack, and its change event applies the
				// new alignment to the content.
				if (_alignmentDialog == null)
				{
					_alignmentDialog = new AlignmentDialogViewModel(Model.VerticalAlignment, Model.HorizontalAlignment);
					_alignmentDialog.PreviewAlignmentChanged += _alignmentDialog_PreviewAlignmentChanged;
					_alignmentDialog.AlignmentChanged += _alignmentDialog_AlignmentChanged;
				}

				return _alignmentDialog;
			}
			set
			{
				_alignmentDialog = value;
				RaisePropertyChanged("AlignmentDialog");
			}
		}

		private bool _isDisplayOptionsHidden;
		public bool IsDisplayOptionsHidden
		{
			get => _isDisplayOptionsHidden;
			set
			{
				_isDisplayOptionsHidden = value;
				RaisePropertyChanged(nameof(IsDisplayOptionsHidden));
			}
		}

		private DisplayOptionsViewModel _displayOptions;
		public DisplayOptionsViewModel DisplayOptions
		{
			get
			{
				// Created on first read from the model's options, or from fresh defaults. On
				// ModelUpdated the marker needs focus. The two Changed handlers run in
				// subscription order: the named one skips while IsSettingModel is set, and the
				// lambda always runs last. The lambda therefore decides the marker, which it also
				// shows when this is the only selected cell.
				if (_displayOptions == null)
				{
					_displayOptions = new DisplayOptionsViewModel(Model.DisplayOptions ?? new DisplayOptions());
					_displayOptions.ModelUpdated += () =>
					{
						DisplayOptionsChanged?.Invoke(this);
						IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
					};
					_displayOptions.Changed += displayOptions_Changed;
					_displayOptions.Changed += () =>
					{
						DisplayOptionsChanged?.Invoke(this);
						IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() &&
													  (IsFocused || (IsSelected && ParentTable.SelectedCells.Count == 1));
					};
				}
				return _displayOptions;
			}
			set
			{
				_displayOptions = value;
				RaisePropertyChanged("DisplayOptions");
			}
		}

		private bool _isDisplayOptionsMarkerShown;

		public bool IsDisplayOptionsMarkerShown
		{
			get => _isDisplayOptionsMarkerShown;
			set
			{
				_isDisplayOptionsMarkerShown = value;
				RaisePropertyChanged(nameof(IsDisplayOptionsMarkerShown));
			}
		}

		private double _actualWidth;

		[UndoRedoTestIgnore]
		public double ActualWidth
		{
			get => _actualWidth;
			set
			{
				_actualWidth = value;
				RaisePropertyChanged(nameof(ActualWidth));
			}
		}

		private double _actualHeight;

		[UndoRedoTestIgnore]
		public double ActualHeight
		{
			get => _actualHeight;
			set
			{
				_actualHeight = value;
				RaisePropertyChanged(nameof(ActualHeight));
			}
		}

		private bool _isHighLighted;

		public bool IsHighLighted
		{
			get => _isHighLighted;
			set
			{
				// Only real changes notify. The flag is set by drag-over and DragFeedback, and
				// cleared on receive and when that style is removed.
				if (_isHighLighted == value)
					return;
				_isHighLighted = value;
				RaisePropertyChanged(nameof(IsHighLighted));
				IsHighLightedChanged?.Invoke(this);
			}
		}

		private TemplatableViewModel<CellBackground, CellBackgroundViewModel> _background;

		public TemplatableViewModel<CellBackground, CellBackgroundViewModel> Background
		{
			get
			{
				return _background;
			}
			set
			{
				_background = value;
				RaisePropertyChanged(nameof(Background));
			}
		}

		private TemplatableViewModel<BorderOptions, BorderOptionsViewModel> _border;

		public TemplatableViewModel<BorderOptions, BorderOptionsViewModel> Border
		{
			get
			{
				return _border;
			}
			set
			{
				_border = value;
				RaisePropertyChanged(nameof(Border));
			}
		}

		private Thickness _borderThickness;

		public Thickness BorderThickness
		{
			get
			{
				return _borderThickness;
			}
			set
			{
				_borderThickness = value;
				RaisePropertyChanged(nameof(BorderThickness));
			}
		}

		private bool _showOnlyOnHero;

		public bool ShowOnlyOnHero
		{
			get
			{
				return _showOnlyOnHero;
			}
			set
			{
				_showOnlyOnHero = value;
				RaisePropertyChanged(nameof(ShowOnlyOnHero));
			}
		}

		#endregion properties

		#region private methods

		private void SetWidthAndHeigth()
		{
			// Padding affects both axes, so both minimums are recomputed with the same formulas
			// that SetMinWidth and SetMinHeigth use.
			MinWidth = MinContentWidth * ColumnSpan + _padding.Left + _padding.Right;
			MinHeight = MinContentHeight * RowSpan + _padding.Top + _padding.Bottom;
		}

		private void SetMinWidth()
		{
			MinWidth = MinContentWidth * ColumnSpan + _padding.Left + _padding.Right;
		}

		private void SetMinHeigth()
		{
			MinHeight = MinContentHeight * RowSpan + _padding.Top + _padding.Bottom;
		}

		private void SaveOldValuesToModel()
		{
			// The current alignment is captured in an object so that the undo lambda restores
			// these values rather than whatever the dialog shows later.
			var oldAlignment = new { verticalAlignBuf = AlignmentDialog.VerticalAlignment, horizontalAlignBuf = AlignmentDialog.HorizontalAlignment };

			// Runs on the dialog's preview event, before the alignment changes, so the pushed step
			// restores the alignment in effect before the edit.
			UndoRedoManager.Push(x => x.AlignmentDialog.Align(oldAlignment.verticalAlignBuf, oldAlignment.horizontalAlignBuf), this);
		}

		private void _alignmentDialog_PreviewAlignmentChanged(AlignmentDialogViewModel sender, AlignmentDialogChangedEventArgs e)
		{
			SaveOldValuesToModel();
		}

		private void _alignmentDialog_AlignmentChanged(AlignmentDialogViewModel sender, AlignmentDialogChangedEventArgs e)
		{
			// SetAlignment pushes its own undo step, and does nothing when the content has no
			// alignment.
			SetAlignment(e.HorizontalAlignment, e.VerticalAlignment);
		}

		private void displayOptions_Changed()
		{
			// While the options are being loaded from a model, this handler raises nothing. The
			// lambda added after it still runs.
			if (DisplayOptions.IsSettingModel)
				return;

			DisplayOptionsChanged?.Invoke(this);
			IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
		}

		public bool Intersects(int column, int row, int columnSpan = 1, int rowSpan = 1)
		{
			// Any span above 1 is tested as a rectangle overlap. A single cell is tested against
			// the inclusive ranges that this cell covers.
			if (columnSpan != 1 || rowSpan != 1)
				return new Rect(column, row, columnSpan, rowSpan).OverlayedBy(new Rect(Column, Row, ColumnSpan, RowSpan));

			// With Column 2 and ColumnSpan 3 the cell covers columns 2 to 4. Column 4 passes,
			// because 4 > 2+3-1 is false. Column 5 is rejected.
			if (Column > column || column > Column + ColumnSpan - 1)
				return false;
			if (Row > row)
				return false;
			if (row > Row + RowSpan - 1)
				return false;

			return true;
		}

		public void IncrementColumnSpan(int delta)
		{
			// The delta is captured so the undo step adds its negation. For example, +2 is undone
			// by IncrementColumnSpan(-2), which in turn pushes +2.
			var oldSettings = new { delta };

			UndoRedoManager.Push(x => x.IncrementColumnSpan(-oldSettings.delta), this);

			// Going through the ColumnSpan setter also recomputes MinWidth.
			ColumnSpan += oldSettings.delta;
		}

		public void IncrementRowSpan(int delta)
		{
			var oldSettings = new { delta };

			UndoRedoManager.Push(x => x.IncrementRowSpan(-oldSettings.delta), this);

			RowSpan += oldSettings.delta;
		}

		/// <summary>
		/// Only the top-left corner (Column, Row) is compared, against inclusive bounds. Spans are
		/// ignored, so a wide cell whose corner lies inside the rectangle counts as inside.
		/// </summary>
		public bool IsInRectangle(int minColumn, int minRow, int maxColumn, int maxRow)
		{
			if (Column > maxColumn)
				return false;
			if (minColumn > Column)
				return false;
			if (minRow > Row)
				return false;
			if (Row > maxRow)
				return false;

			return true;
		}

		#endregion private methods

		#region public methods

		public void SetColumnSpan(int columnSpan)
		{
			var oldSettings = new
			{
				That = this,
				buf = _columnSpan
			};

			// The inverse calls SetColumnSpan again with the old span, and that call pushes the
			// opposite step itself.
			UndoRedoManager.Push(x => oldSettings.That.SetColumnSpan(oldSettings.buf), this);

			ColumnSpan = columnSpan;
		}

		public void SetRownSpan(int rowSpan)
		{
			var oldSettings = new
			{
				buf = _rowSpan
			};

			// The old span is captured before the change, so the step restores it even after
			// further edits.
			UndoRedoManager.Push(x => x.SetRownSpan(oldSettings.buf), this);

			RowSpan = rowSpan;
		}

		public bool IsEmpty()
		{
			// Only missing content or text content that is empty or whitespace counts as empty.
			// Badge, filter and stat contents are never empty.
			return Content == null || (Content is TextCellContentViewModel && string.IsNullOrWhiteSpace((Content as TextCellContentViewModel).Text));
		}

		public CellStyle GetStyle()
		{
			var style = new CellStyle();

			// Font options are taken only from content with templatable font options. Otherwise
			// the style's FontOptions is left unset.
			if (Content is IHasTemplatableFontOptionsViewModel)
				style.FontOptions = ((Content as IHasTemplatableFontOptionsViewModel).FontOptions.GetModel()).CloneByProto();

			// The dialog is read only if it already exists, so building a style does not create
			// it. Otherwise the model's stored alignment is used.
			style.VerticalAlignment = _alignmentDialog?.VerticalAlignment ?? Model.VerticalAlignment;
			style.HorizontalAlignment = _alignmentDialog?.HorizontalAlignment ?? Model.HorizontalAlignment;
			// Background is assigned in SetModel, so it is present for any cell built through the
			// constructor.
			style.Background = Background.GetModel().CloneByProto();
			return style;
		}

		public bool HasStyle()
		{
			// Checks IHasFontOptionsViewModel, a different interface from the templatable one that
			// GetStyle and ApplyStyle use.
			return Content is IHasFontOptionsViewModel || Content is IHasAlignment;
		}

		public void ApplyStyle(CellStyle style)
		{
			var oldSettings = new
			{
				styleBuf = GetStyle()
			};

			UndoRedoManager.Push(x => x.ApplyStyle(oldSettings.styleBuf), this);

			// Font options are applied only when the style carries them and the content can take
			// them. Alignment and background are always applied.
			if (style.FontOptions != null && Content is IHasTemplatableFontOptionsViewModel)
				Content.Cast<IHasTemplatableFontOptionsViewModel>().FontOptions.SetModel(style.FontOptions);

			// Reading AlignmentDialog creates it if needed. Align takes vertical first, unlike
			// SetAlignment.
			AlignmentDialog.Align(style.VerticalAlignment, style.HorizontalAlignment);

			Background.SetModel(style.Background);
		}

		public void SetTextContent(string text)
		{
			var content = new TextCellContentViewModel(new TextCellContent(text), UndoRedoManager, this, true);

			SetContent(content);
		}

		public void SetContent(ViewModelBase content)
		{
			var oldSettings = new
			{
				contentBuf = Content
			};

			// The old content, which may be null, is pushed before the replacement. The content
			// passed in must not be null, because its Parent is set directly below.
			UndoRedoManager.Push(x => x.SetContent(oldSettings.contentBuf), this);

			Content = content;
			content.Parent = this;
		}

		public void SetAlignment(HorizontalAlignment horizontal, VerticalAlignment vertical)
		{
			// Content without alignment makes this a no-op, and no undo step is pushed.
			if (!(Content is IHasAlignment))
				return;

			var alignmentContent = Content.Cast<IHasAlignment>();

			var oldSettings = new
			{
				horizontalBuf = alignmentContent.HorizontalAlignment,
				verticalBuf = alignmentContent.VerticalAlignment
			};

			// The step is pushed under the name "Cell.SetAlignment", with the old horizontal and
			// vertical values in SetAlignment's own parameter order.
			UndoRedoManager.Push(x => x.SetAlignment(oldSettings.horizontalBuf, oldSettings.verticalBuf), this, "Cell.SetAlignment");

			alignmentContent.HorizontalAlignment = horizontal;
			alignmentContent.VerticalAlignment = vertical;
		}

		public void SetActualSizeToDefault()
		{
			// The cell is at least as large as its minimum. For example, MinWidth 56 with spanned
			// columns totalling 80 gives 80, and with columns totalling 40 gives 56.
			ActualWidth = Math.Max(MinWidth, ParentTable.GetColumnsActualWidth(Column, ColumnSpan));
			ActualHeight = Math.Max(MinHeight, ParentTable.GetRowsActualHeight(Row, RowSpan));
		}

		public Rect GetMinResizingContainerBounds()
		{
			var bounds = this.ParentTable.GetCellBounds(this);
			// The origin is the cell position negated, so the rectangle is in cell-relative
			// coordinates, starting at the table's top-left. Its size is the cell's first column
			// and row.
			return new Rect(-bounds.X, -bounds.Y, ParentTable.GetColumnActualWidth(Column), ParentTable.GetRowActualHeight(Row));
		}

		public Rect GetMaxResizingContainerBounds()
		{
			var bounds = this.ParentTable.GetCellBounds(this);

			// The left edge is the cell width minus its last spanned column. For example, X 50,
			// width 100, last column 40 and table width 300 give left 60 and width 250.
			return new Rect(bounds.Width - ParentTable.GetColumnActualWidth(Column + ColumnSpan - 1),
							bounds.Height - ParentTable.GetRowActualHeight(Row + RowSpan - 1),
							ParentTable.ActualWidth - bounds.X,
							ParentTable.ActualHeight - bounds.Y);
		}

		public void SetPadding(Thickness padding)
		{
			var oldSettings = new
			{
				that = this,
				paddingBuf = Padding
			};

			// The Padding setter below also recomputes both minimum sizes.
			UndoRedoManager.Push(x => oldSettings.that.SetPadding(oldSettings.paddingBuf), this, "SetCellPadding");

			this.Padding = padding;
		}

		public override string ToString()
		{
			// Gives the position and content, for example "2,3 : null" for a cell at column 2, row
			// 3 with no content.
			return $"{Column},{Row} : {Content?.ToString() ?? "null"}";
		}

		#endregion public methods

		public override void SetModel(StatsTableCell model)
		{
			// Plain assignments push no undo steps. The spans are set before Padding, so their
			// minimums first use the previous padding, and the Padding setter then recomputes
			// both. Alignment and display options are not read here, because their getters build
			// them from Model on first use.
			Column = model.Column;
			Row = model.Row;
			RowSpan = model.RowSpan;
			ColumnSpan = model.ColumnSpan;
			SetBackgroundAndBorder(model);
			SetBorder(model);
			Padding = model.Padding.ToThickness();
			SetContent(model);
			IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
			ShowOnlyOnHero = model.ShowOnlyOnHero;
		}

		private void SetContent(StatsTableCell model)
		{
			// Missing content becomes an empty text content, so Content is never null after
			// loading.
			Content = EditorFactory.GetViewModel<ProtoObject>(model.Content ?? new TextCellContent(), UndoRedoManager, this);
		}

		private void SetBackgroundAndBorder(StatsTableCell model)
		{
			try
			{
				// A missing or invalid background, or an InvalidOperationException thrown while
				// building the view model, falls back to CellBackground.Default.
				Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(
					(model.Background?.IsValid() ?? false) ? model.Background : new Templatable<CellBackground>(CellBackground.Default),
					x => new CellBackgroundViewModel(x),
					UndoRedoManager,
					null);
			}
			catch (InvalidOperationException)
			{
				Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(
					new Templatable<CellBackground>(CellBackground.Default),
					x => new CellBackgroundViewModel(x),
					UndoRedoManager,
					null);
			}

			// The border thickness is loaded here. The border options are loaded separately in
			// SetBorder.
			BorderThickness = model.BorderThickness.ToThickness();
		}

		private void SetBorder(StatsTableCell model)
		{
			try
			{
				// Missing or invalid border options, or an InvalidOperationException, fall back to
				// new BorderOptions.
				Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>((model.Border != null && model.Border.IsValid()) ? model.Border : new Templatable<BorderOptions>(new BorderOptions()),
				                                                                         x => new BorderOptionsViewModel(x),
				                                                                         UndoRedoManager,
				                                                                         null);
			}
			catch (InvalidOperationException)
			{
				Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(new Templatable<BorderOptions>(new BorderOptions()),
				                                                                         x => new BorderOptionsViewModel(x),
				                                                                         UndoRedoManager,
				                                                                         null);
			}
		}

		public override StatsTableCell GetModel(StatsTableCell model)
		{
			// Fills the model passed in and returns it. Content must not be null.
			model.Padding = Padding.ToSerializableThickness();
			model.Content = (Content.GetModelBase() as ProtoObject);

			// The alignment is written only when the dialog exists. Otherwise the model keeps
			// whatever alignment it already held.
			if (_alignmentDialog != null)
			{
				model.VerticalAlignment = _alignmentDialog.VerticalAlignment;
				model.HorizontalAlignment = _alignmentDialog.HorizontalAlignment;
			}

			model.DisplayOptions = _displayOptions?.GetModel() ?? base.Model.DisplayOptions;

			// Unless the opportunities range is zero to infinity or the filter id was set by hand,
			// the opportunities filter follows the filter held in the content.
			if (model.DisplayOptions != null && !model.DisplayOptions.Opportunities.IsZeroToInf &&
				!model.DisplayOptions.IsOpportunityFilterIdSetManually &&
				model.Content is IFilterContainer)
			{
				model.DisplayOptions.OpportuniesFilterId = ((IFilterContainer)model.Content).FilterId;
			}

			// Display options that are default, or content that reports itself default, leave no
			// display options in the model.
			if ((model.DisplayOptions != null && model.DisplayOptions.IsDefault()) ||
						(model.Content is IHasIsDefault && (model.Content as IHasIsDefault).IsDefault()))
			{
				model.DisplayOptions = null;
			}

			model.Column = Column;
			model.Row = Row;
			model.RowSpan = RowSpan;
			model.ColumnSpan = ColumnSpan;
			// GetModelOrNull may leave Background or Border null in the saved model.
			model.Background = Background.GetModelOrNull();
			model.Border = Border.GetModelOrNull();
			model.BorderThickness = BorderThickness.ToSerializableThickness();

			model.ShowOnlyOnHero = ShowOnlyOnHero;
			model.IsDisplayOptionsHidden = IsDisplayOptionsHidden;

			return model;
		}

		public UndoRedoManager GetUndoRedoManager()
		{
			return UndoRedoManager;
		}

		#region IDropReceiver

		public bool IsWide()
		{
			return (ColumnSpan > 1) || (RowSpan > 1);
		}

		/// <summary>
		/// Returns up to two items: the cell itself when it is not empty, and its Filter entity
		/// when the filter id is not 0. An empty cell without a filter yields an empty list.
		/// </summary>
		public List<object> GetDragDatas()
		{
			var result = new List<object>();

			if (!IsEmpty())
				result.Add(this);

			var filterId = GetFilterId();

			if (filterId != 0)
				result.Add(filterId.GetEntity<Filter>());

			return result;
		}

		public bool OnDragOver(Filter filter)
		{
			// Id 0 means no filter, and dropping the filter the cell already holds is refused.
			if (filter == null || filter.Id == 0)
				return false;
			if (filter.Id == GetFilterId())
				return false;

			return OnMultiEntityDragOver(filter);
		}

		public bool OnDragOver(Badge badge)
		{
			// Dropping the badge the cell already shows is refused.
			if (Content is BadgeCellContentViewModel && (Content as BadgeCellContentViewModel).EntityId == badge?.Id)
				return false;

			return OnMultiEntityDragOver(badge);
		}

		public bool OnDragOver(ExpressionStat expressionStat)
		{
			if (Content is ExpressionStatCellContentViewModel && (Content as ExpressionStatCellContentViewModel).EntityId == expressionStat?.Id)
				return false;

			return OnMultiEntityDragOver(expressionStat);
		}

		public bool OnDragOver(StatsTableCellViewModel cell)
		{
			if (!IsHighLighted)
			{
				// The cell highlights itself even when it goes on to refuse the drop.
				ParentTable.UnhighlightAllCells();

				IsHighLighted = true;
			}

			// Only another cell with the same column span and row span is accepted.
			if (cell == this || cell.ColumnSpan != ColumnSpan)
				return false;

			return cell.RowSpan == RowSpan;
		}

		public bool OnMultiEntityDragOver(MultiEntity entity)
		{
			if (!IsHighLighted)
			{
				// Every other highlight in the table is cleared first, so only one cell shows as
				// the target. Any entity is accepted.
				ParentTable.UnhighlightAllCells();

				IsHighLighted = true;
			}

			return true;
		}

		public void Receive(Badge badge)
		{
			IsHighLighted = false;
			// SetContent pushes the undo step. The highlight is cleared before the content
			// changes.
			SetContent(new BadgeCellContentViewModel(new BadgeCellContent(badge), true, this));
		}

		public void Receive(ExpressionStat expressionStat)
		{
			IsHighLighted = false;
			SetContent(new ExpressionStatCellContentViewModel(new StatCellContent<ExpressionStat>(expressionStat), UndoRedoManager, this));
		}

		public void Receive(Filter filter)
		{
			IsHighLighted = false;
			SetContent(new FilterCellContentViewModel(new StatCellContent<Filter>(filter), UndoRedoManager, this));
		}

		public void Receive(StatsTableCellViewModel cell)
		{
			// The same checks as OnDragOver(StatsTableCellViewModel), so an unsuitable drop is
			// ignored.
			if (cell == this || cell.ColumnSpan != ColumnSpan || cell.RowSpan != RowSpan)
				return;

			IsHighLighted = false;

			// A snapshot of the source cell, moved to this cell's position.
			var thisModel = cell.GetModel(cell.Model.CloneByProto()).CloneByProto();
			thisModel.Column = Column;
			thisModel.Row = Row;

			var oldSettings = new
			{
				modelBuf = GetModel(Model.CloneByProto()).CloneByProto()
			};

			// All the changes form one transaction. Its first step restores this cell's full
			// previous model.
			using (var undoTransaction = new UndoTransaction(UndoRedoManager))
			{
				UndoRedoManager.Push(x => x.SetModelUndoable(oldSettings.modelBuf),
									 this,
									 "StatsTableCell.SetModelUndoableReceiveCell");

				if (thisModel.Background != null)
				{
					Background.SetModel(thisModel.Background);
					Background.Model = thisModel.Background;
				}

				// The private SetContent(StatsTableCell) pushes nothing, so the content comes back
				// through the full-model step. Padding, border, spans and display options are not
				// copied.
				SetContent(thisModel);

				IsDisplayOptionsHidden = thisModel.IsDisplayOptionsHidden;

				// Applied only if the new content supports alignment, and then it adds its own
				// step to the transaction.
				SetAlignment(thisModel.HorizontalAlignment, thisModel.VerticalAlignment);
			}
		}

		#endregion IDropReceiver

		#region IMultipleDragSource

		public object GetDragData()
		{
			// An empty cell offers nothing to drag.
			return IsEmpty() ? null : this;
		}

		public void SetBorder(Thickness borderThicknes, BorderOptions customBorderOptions, Template<BorderOptions> template)
		{
			// Thickness and border options are changed in one transaction, so a single undo
			// reverts both.
			using (new UndoTransaction(UndoRedoManager))
			{
				this.SetBorderThickness(borderThicknes);
				Border.SetValuesUndoable(customBorderOptions, template);
			}
		}

		public void SetBorderThickness(Thickness borderThickness)
		{
			var oldSettings = new
			{
				borderThicknessBuf = BorderThickness
			};

			UndoRedoManager.Push(x => x.SetBorderThickness(oldSettings.borderThicknessBuf), this);

			BorderThickness = borderThickness;
		}

		public void UpdateBorder(BorderOptions borderOptions)
		{
			// Keeps the set of sides that are currently above zero and rebuilds the thickness from
			// them with the options' edge value. No undo step is pushed.
			BorderThickness = ThicknessHelper.Create(BorderThickness.Left > 0, BorderThickness.Top > 0, BorderThickness.Right > 0, BorderThickness.Bottom > 0).Multiply(borderOptions.EdgeValue);
		}

		#endregion IMultipleDragSource

		public bool ContainsMultiEntity()
		{
			return Content is IMultiEntityContainer;
		}

		public int GetFilterId()
		{
			// 0 stands for no filter, as GetDragDatas and OnDragOver(Filter) expect.
			return Content is IMultiEntityContainer<Filter> ? (Content as IMultiEntityContainer<Filter>).EntityId : 0;
		}

		private void SetModelUndoable(StatsTableCell model)
		{
			var oldSettings = new
			{
				modelBuf = this.GetModel(base.Model.CloneByProto()).CloneByProto()
			};

			UndoRedoManager.Push(x => x.SetModelUndoable(oldSettings.modelBuf), this, "StatsTableCell.SetModelUndoable");

			SetModel(model);
		}
			#region styles, clearing, state

		/// <summary>
		/// Add and Remove report whether anything changed, so applying a style twice, or removing
		/// one that is absent, does nothing.
		/// </summary>
		private readonly HashSet<StatsTableCellStyleEnum> _styles = new HashSet<StatsTableCellStyleEnum>();

		private Visibility _visibility = Visibility.Visible;

		public Visibility Visibility
		{
			get { return _visibility; }
			set
			{
				_visibility = value;
				RaisePropertyChanged(nameof(Visibility));
			}
		}

		/// <summary>
		/// Set on a cell about to be removed, so the focus it loses on removal changes nothing.
		/// </summary>
		public bool SuppressLostFocus { get; set; }

		/// <summary>
		/// Empty content, no background and no border: the cell looks like a new one.
		/// </summary>
		public bool IsDefault => IsEmpty()
			&& BorderThickness.IsDefault()
			&& (Background?.Value?.Background == null || Background.Value.Background == CellBackground.Default.Background);

		public bool HasStyle(StatsTableCellStyleEnum style)
		{
			return _styles.Contains(style);
		}

		/// <summary>
		/// Drag feedback is shown like a highlight.
		/// </summary>
		public void AddStyle(StatsTableCellStyleEnum style)
		{
			if (!_styles.Add(style))
				return;

			// Only a newly added DragFeedback turns the highlight on. Removing it clears the
			// highlight, however the highlight was set.
			if (style == StatsTableCellStyleEnum.DragFeedback)
				IsHighLighted = true;
		}

		public void RemoveStyle(StatsTableCellStyleEnum style)
		{
			if (!_styles.Remove(style))
				return;

			if (style == StatsTableCellStyleEnum.DragFeedback)
				IsHighLighted = false;
		}

		/// <summary>
		/// Replaces the content with an empty text; with pushUndo the old content comes back on undo.
		/// </summary>
		public void Clear(bool pushUndo)
		{
			var empty = new TextCellContentViewModel(new TextCellContent(), UndoRedoManager, this, true);

			// Without pushUndo the setter replaces the content with no undo step.
			if (pushUndo)
				SetContent(empty);
			else
				Content = empty;
		}

		/// <summary>
		/// Puts the padding of a new cell back, so the cell takes the least room again.
		/// </summary>
		public void HeightAndWidthReset()
		{
			// Undoable through SetPadding. The spans stay as they are, and the minimum sizes are
			// recomputed.
			SetPadding(StatsTableCell.Default.Padding.ToThickness());
		}

		public void DecrementColumnSpan(int delta)
		{
			// The negated delta goes to IncrementColumnSpan, which pushes the undo step.
			IncrementColumnSpan(-delta);
		}

		public void DecrementRowSpan(int delta)
		{
			IncrementRowSpan(-delta);
		}

		#endregion
	}
}
