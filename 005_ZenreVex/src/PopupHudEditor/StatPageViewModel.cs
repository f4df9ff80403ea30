/*
 * Holds one editable page: its title and an observable list of page items such as tab containers,
 * notes, hands containers, stats tables and preflop diagrams. The page creates new items at a
 * point or centred on the visible area, pastes buffered items, and records every add and remove as
 * an undo step on the UndoRedoManager it shares with the items it builds. Selection and focus for
 * the page's items and table cells are tracked in _selectedElements. Clicks arrive through
 * OnSelectionInitiated, with _selectionInProgress set so the item event handlers do not also
 * change the selection list. Pages nested inside tab items are reached through their popups, and
 * clearing a selection always starts at the outermost page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;
using Key = System.Windows.Input.Key;


namespace ZenreVex.PopupHudEditor
{
	public partial class StatPageViewModel : ViewModelBase<StatPage>, IDropReceiver<DragInfo>, IUndoRedoScope, IFocusable, ISelectionScope, IParent, IAddTable, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope, IDoubleClickObserver
	{
		/// <summary>
		/// Passed to the item factory and to every item constructor here, so the page and its items
		/// push onto one shared history; the setter raises no change notification.
		/// </summary>
		private UndoRedoManager _undoRedoManager;
		public UndoRedoManager UndoRedoManager
		{
			get
			{
				return _undoRedoManager;
			}
			
			set
			{
				_undoRedoManager = value;
			}
		}
		
		
		
		/// <summary>
		/// Everything currently selected on this page, which can be page items and table cells
		/// alike; each change reruns OnSelectedItemsCollectionChanged to pick what the properties
		/// panel shows.
		/// </summary>
		private ObservableCollection<ISelectable> _selectedElements = new ObservableCollection<ISelectable>();
		
		/// <summary>
		/// Anchor for Shift range selection: set by a plain left click on a cell or by Ctrl adding
		/// a cell, and read, never updated, by SelectCellRange, so repeated Shift clicks all extend
		/// from the same cell.
		/// </summary>
		private StatsTableCellViewModel _lastSelectedCell;
		
		/// <summary>
		/// True only while OnSelectionInitiated runs; item_Selected, item_Unselected and
		/// OnGotFocusedCell then skip their own bookkeeping, so the explicit AddToSelection and
		/// RemoveFromSelection calls are the only writers of _selectedElements.
		/// </summary>
		private bool _selectionInProgress;
		
		public event Action<StatPageViewModel> Selected;
		
		public event Action<StatPageViewModel> Unselected;
		
		/// <summary>
		/// Static and shared by all pages: it becomes the properties provider when two or more
		/// display-option holders are selected, and both mass commands read their options from it.
		/// </summary>
		public static DefaultDisplayOptionsProvider DefaultDisplayOptionsProvider = new DefaultDisplayOptionsProvider();

		/// <summary>
		/// The page's items are loaded from model without undo steps; later edits go to
		/// undoRedoManager, the page's own history.
		/// </summary>
		public StatPageViewModel(StatPage model, UndoRedoManager undoRedoManager, object parent)
			: base(model, false, parent)
		{
			// Set before SetModel runs, because SetModel passes it to the item factory.
			UndoRedoManager = undoRedoManager;
			// Empty handlers let the IsSelected setter raise the events without a null check.
			Selected += delegate { };
			Unselected += delegate { };
			StatPageItems = new ObservableCollection<StatPageItemViewModel>();
			// Both handlers are attached before SetModel so that loading the first items already
			// updates IsItemsCollectionEmpty.
			StatPageItems.CollectionChanged += OnItemsCollectionChanged;
			_selectedElements.CollectionChanged += OnSelectedItemsCollectionChanged;
			IsItemsCollectionEmpty = true;
			AddTableDialog = new AddTableDialogViewModel(this);
			CreateCommands();
			// Items loaded here go through AddItem with pushUndo false.
			SetModel(model);
		}
		
		/// <summary>
		/// Appends a view model for each model item to whatever StatPageItems already holds; it
		/// does not clear the list first.
		/// </summary>
		public override void SetModel(StatPage model)
		{
			Title = model.Title;
			model.StatPageItems.Select(_ => StatPageItemViewModelFactory.GetViewModel(_, UndoRedoManager, this))
				.ForEach(item => AddItem(item, false));
	
		}
	
		public override StatPage GetModel(StatPage model)
		{
			model.Title = Title;
			// Builds a fresh list of item models in display order, so the saved order matches
			// StatPageItems.
			model.StatPageItems = StatPageItems.Select(_ => _.GetModel()).ToList();
			return model;
		}
		
		
		
		private string _title;
		
		public string Title
		{
			set
			{
				_title = value;
				RaisePropertyChanged("Title");
			}
			get
			{
				return _title;
			}
		}
		
		
		private ObservableCollection<StatPageItemViewModel> _statPageItems;
		
		public ObservableCollection<StatPageItemViewModel> StatPageItems
		{
			set
			{
				_statPageItems = value;
				RaisePropertyChanged("StatPageItems");
			}
			
			get
			{
				return (_statPageItems);
			}
		}
		
		
		
		/// <summary>
		/// Null when the page has no items.
		/// </summary>
		public StatPageItemViewModel FirstItem
		{
			get
			{
				return StatPageItems.FirstOrDefault();
			}
		}
		
		
		private Point _visibleAreaCenter;
		
		/// <summary>
		/// Used by the "in center" commands, which shift it back by half the new item's size so the
		/// item is centred; for example, a 400x300 notes item with centre (1000,500) gets its
		/// top-left corner at (800,350).
		/// </summary>
		public Point VisibleAreaCenter
		{
			set
			{
				_visibleAreaCenter = value;
				RaisePropertyChanged("VisibleAreaCenter");
			}
			get
			{
				return _visibleAreaCenter;
			}
		}
		
	
		private StatsTableViewModel _statsTable;
		
		/// <summary>
		/// Set by item_Selected when the selected item holds a table; unselecting the item does not
		/// clear it.
		/// </summary>
		public StatsTableViewModel SelectedStatsTable
		{
			set
			{
				_statsTable = value;
				RaisePropertyChanged("SelectedStatsTable");
			}
			get
			{
				return _statsTable;
			}
		}
	
	
		private StatsTableViewModel _focusedTable;
		
		/// <summary>
		/// Follows FocusedCell, and is also set directly by Ctrl/Shift cell selection so a table
		/// stays current while no cell holds focus.
		/// </summary>
		public StatsTableViewModel FocusedStatsTable
		{
			set
			{
				_focusedTable = value;
				RaisePropertyChanged("FocusedStatsTable");
			}
			get
			{
				return _focusedTable;
			}
		}
		
		
		private StatPageItemViewModel _selectedStatPageItem;
		
		/// <summary>
		/// Cleared by item_Unselected only when the unselected item is this one, so a later
		/// selection is not wiped by an earlier item's unselect.
		/// </summary>
		public StatPageItemViewModel SelectedStatPageItem
		{
			set
			{
				_selectedStatPageItem = value;
				RaisePropertyChanged("SelectedStatPageItem");
			}
			
			get
			{
				return _selectedStatPageItem;
			}
		}
		
		
		private object _selectedPropertiesProvider;
		
		/// <summary>
		/// Holds the single selected element, the shared DefaultDisplayOptionsProvider, or null, as
		/// decided in OnSelectedItemsCollectionChanged.
		/// </summary>
		public object SelectedPropertiesProvider
		{
			get
			{
				return _selectedPropertiesProvider;
			}
			
			set
			{
				_selectedPropertiesProvider = value;
				RaisePropertyChanged("SelectedPropertiesProvider");
			}
		}
		
		
		private bool _isSelected;
		
		private bool _wantsReceiveItem;
		
		public bool WantsReceiveItem
		{
			set
			{
				_wantsReceiveItem = value;
				RaisePropertyChanged("WantsReceiveItem");
			}
			get
			{
				return _wantsReceiveItem;
			}
		}
		
		
		private IFocusable _focusedElement;
		
		public IFocusable FocusedElement
		{
			get
			{
				return _focusedElement;
			}
			set
			{
				// FocusedCell is only touched on a real change; focusing a non-cell element leaves
				// FocusedCell and FocusedStatsTable as they were, while clearing focus clears
				// both.
				bool changed = _focusedElement != value;
				_focusedElement = value;

				if (changed)
				{
					if (value == null)
					{
						FocusedCell = null;
					}
					else if (value is StatsTableCellViewModel)
					{
						FocusedCell = value.Cast<StatsTableCellViewModel>();
					}
				}

				RaisePropertyChanged("FocusedElement");
			}
		}
		
		private StatsTableCellViewModel _focusedCell;
		
		/// <summary>
		/// Setting a cell also makes its parent table the focused table, and null clears the
		/// focused table, so the two never disagree after this setter.
		/// </summary>
		public StatsTableCellViewModel FocusedCell
		{
			get
			{
				return _focusedCell;
			}
			set
			{
				_focusedCell = value;
				if (value != null)
				{
					FocusedStatsTable = value.ParentTable;
				}
				else
				{
					FocusedStatsTable = null;
				}
				RaisePropertyChanged("FocusedCell");
			}
		}
		
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				// Selected or Unselected is raised only on an actual change, while the property
				// notification is raised on every set.
				bool changed = _isSelected != value;
				_isSelected = value;

				if (changed)
				{
					if (value)
					{
						Selected(this);
					}
					else
					{
						Unselected(this);
					}
				}
				RaisePropertyChanged("IsSelected");
			}
		}
		
		/// <summary>
		/// Focus and selection are one flag for a page, so focusing the page selects it and raises
		/// Selected.
		/// </summary>
		public bool IsFocused
		{
			set
			{
				IsSelected = value;
			}
			get
			{
				return IsSelected;
			}
		}
		
		
		private bool _isHeaderInEditMode;
		
		public bool IsHeaderInEditMode
		{
			set
			{
				_isHeaderInEditMode = value;
				RaisePropertyChanged("IsHeaderInEditMode");
			}
			get
			{
				return _isHeaderInEditMode;
			}
		}
		
	
        private AddTableDialogViewModel _addTableDialog;
        
        public AddTableDialogViewModel AddTableDialog
        {
            set
            {
                _addTableDialog = value;
                RaisePropertyChanged("AddTableDialog");
            }
            get
            {
                return _addTableDialog;
            }
        }
		
	
		private Point _contextMenuOpenPoint;
		
		public Point ContextMenuOpenPoint {
			set
			{
				_contextMenuOpenPoint = value;
				RaisePropertyChanged("ContextMenuOpenPoint");
			}
			get
			{
				return _contextMenuOpenPoint;
			}
		}
		
		
		private bool _isItemsCollectionEmpty;
		
		public bool IsItemsCollectionEmpty {
			set
			{
				_isItemsCollectionEmpty = value;
				RaisePropertyChanged("IsItemsCollectionEmpty");
			}
			get
			{
				return _isItemsCollectionEmpty;
			}
		}
		
		
		
		/// <summary>
		/// Walks the parent chain on every read and can be null, which RemoveItem allows for with a
		/// null check.
		/// </summary>
		public EditorViewModel Editor
		{
			get
			{
				return this.FindParent<EditorViewModel>();
			}
		}
		

	
	
		private RelayCommand<Point> _addNotesContainerCommands;
		
		public RelayCommand<Point> AddNotesContainerCommands
		{
			get
			{
				return _addNotesContainerCommands;
			}
			set
			{
				_addNotesContainerCommands = value;
			}
		}
		
		
		private RelayCommand<Point> _addPreflopDiagramCommand;
		
		public RelayCommand<Point> AddPreflopDiagramCommand
		{
			get
			{
				return _addPreflopDiagramCommand;
			}
			set
			{
				_addPreflopDiagramCommand = value;
			}
		}
		
		
		private RelayCommand<Point> _addHandsContainerCommand;
		
		public RelayCommand<Point> AddHandsContainerCommand
		{
			get
			{
				return _addHandsContainerCommand;
			}
			
			set
			{
				_addHandsContainerCommand = value;
			}
		}
		
		
		private RelayCommand<Point> _addOrdinaryTextCommand;
		
		/// <summary>
		/// Creates an item holding a new popup of tabs; the property name and its backing field
		/// name differ.
		/// </summary>
		public RelayCommand<Point> AddTabsCommand
		{
			get
			{
				return _addOrdinaryTextCommand;
			}
			set
			{
				_addOrdinaryTextCommand = value;
			}
		}
		
		
		private RelayCommand<CreateTableCommandParameter> _createTableCommand;
		
		public RelayCommand<CreateTableCommandParameter> CreateTableCommand
		{
			get
			{
				return _createTableCommand;
			}
			set
			{
				_createTableCommand = value;
			}
		}
		
		
		private RelayCommand<CreateTableCommandParameter> _createTableInCenterCommand;
		
		public RelayCommand<CreateTableCommandParameter> CreateTableInCenterCommand
		{
			get
			{
				return _createTableInCenterCommand;
			}
			set
			{
				_createTableInCenterCommand = value;
			}
		}
		
		
		private RelayCommand _addOrdinaryTextInCenterCommand;
		
		public RelayCommand AddTabsInCenterCommand
		{
			get
			{
				return _addOrdinaryTextInCenterCommand;
			}
			set
			{
				_addOrdinaryTextInCenterCommand = value;
			}
		}
		
		
		private RelayCommand _addNotesContainerInCenterCommand;
		
		public RelayCommand AddNotesContainerInCenterCommand
		{
			get
			{
				return _addNotesContainerInCenterCommand;
			}
			set
			{
				_addNotesContainerInCenterCommand = value;
			}
		}
		
		
		private RelayCommand _addPreflopDiagramInCenterCommand;
		
		public RelayCommand AddPreflopDiagramInCenterCommand
		{
			get
			{
				return _addPreflopDiagramInCenterCommand;
			}
			set
			{
				_addPreflopDiagramInCenterCommand = value;
			}
		}
		
		
		private RelayCommand _addHandsContainerInCenterCommand;
		
		public RelayCommand AddHandsContainerInCenterCommand
		{
			get
			{
				return _addHandsContainerInCenterCommand;
			}
			set
			{
				_addHandsContainerInCenterCommand = value;
			}
		}
		
		
		private RelayCommand<StatPageItemViewModel> _deleteItemCommand;
		
		public RelayCommand<StatPageItemViewModel> DeleteItemCommand
		{
			get
			{
				return _deleteItemCommand;
			}
			set
			{
				_deleteItemCommand = value;
			}
		}
		
		
		private ICommand _deleleSelectedItemsCommand;
		
		public ICommand DeleleSelectedItemsCommand
		{
			get
			{
				return _deleleSelectedItemsCommand;
			}
			set
			{
				_deleleSelectedItemsCommand = value;
			}
		}
		
		
		private ICommand _copySelectedItemsCommand;
		
		public ICommand CopySelectedItemsCommand
		{
			get
			{
				return _copySelectedItemsCommand;
			}
			set
			{
				_copySelectedItemsCommand = value;
			}
		}
		
		
		private RelayCommand _massApplyDisplayOptionsCommand;
		
		public RelayCommand MassApplyDisplayOptionsCommand
		{
			get
			{
				return _massApplyDisplayOptionsCommand;
			}
			set
			{
				_massApplyDisplayOptionsCommand = value;
			}
		}
		
		
		private RelayCommand _massReplaceDisplayOptionsCommand;
		
		public RelayCommand MassReplaceDisplayOptionsCommand
		{
			get
			{
				return _massReplaceDisplayOptionsCommand;
			}
			set
			{
				_massReplaceDisplayOptionsCommand = value;
			}
		}
		
		
		private ICommand _copyPageCommand;
		
		public ICommand CopyPageCommand
		{
			get
			{
				return _copyPageCommand;
			}
			set
			{
				_copyPageCommand = value;
			}
		}
		
		
		private RelayCommand<Point> _pasteCommand;
		
		public RelayCommand<Point> PasteCommand
		{
			get
			{
				return _pasteCommand;
			}
			set
			{
				_pasteCommand = value;
			}
		}
		
		
		/// <summary>
		/// A new command is created on every read, with no can-execute check.
		/// </summary>
		public ICommand RenameCommand
		{
			get
			{
				return new RelayCommand(RenameCommandExecute);
			}
		}
		
		
		/// <summary>
		/// A new command is created on every read; it is enabled only while a selected item's
		/// content is a filter container or mass-cloneable.
		/// </summary>
		public ICommand MassCloneCommand
		{
			get
			{
				return new RelayCommand(MassCloneCommandExecute, MassCloneCanExecute);
			}
		}
		
		
		
		/// <summary>
		/// Delete rules are exclusive: DeleteItemCommand needs an item and at most one selected
		/// item, while DeleleSelectedItemsCommand needs at least two selected items. Mass
		/// display-option commands need HasMultipleSelection, copy needs any selected item, and
		/// paste needs a list of item view models in the buffer.
		/// </summary>
		private void CreateCommands()
		{
			AddTabsCommand = new RelayCommand<Point>(AddOrdinaryTextCommandExecute);
			AddTabsInCenterCommand = new RelayCommand(AddOrdinaryTextInCenterCommandExecute);
			
			AddNotesContainerCommands = new RelayCommand<Point>(AddNotesContainerCommandExecute);
			AddNotesContainerInCenterCommand = new RelayCommand(AddNotesContainerInCenterCommandExecute);
			
			CreateTableInCenterCommand = new RelayCommand<CreateTableCommandParameter>(CreateTableInCenterCommandExecute);
			CreateTableCommand = new RelayCommand<CreateTableCommandParameter>(CreateTableCommandExecute);
			
			AddPreflopDiagramCommand = new RelayCommand<Point>(AddPreflopDiagramCommandExecute);
			AddPreflopDiagramInCenterCommand = new RelayCommand(AddPreflopDiagramInCenterCommandExecute);
			
			AddHandsContainerCommand = new RelayCommand<Point>(AddHandsContainerCommandExecute);
			AddHandsContainerInCenterCommand = new RelayCommand(AddHandsContainerInCenterCommandExecute);
			
			DeleteItemCommand = new RelayCommand<StatPageItemViewModel>(RemoveItem, item => item != null && StatPageItems.Count(_ => _.IsSelected) <= 1);
			DeleleSelectedItemsCommand = new RelayCommand(DeleteSelectedItemsExecute, () => StatPageItems.CountAtLeast(2, _ => _.IsSelected));
			CopySelectedItemsCommand = new RelayCommand(CopySelectedItemsExecute, () => StatPageItems.Any(_ => _.IsSelected));

			MassApplyDisplayOptionsCommand = new RelayCommand(MassApplyDisplayOptionsExecute, HasMultipleSelection);
			MassReplaceDisplayOptionsCommand = new RelayCommand(MassReplaceDisplayOptionsExecute, HasMultipleSelection);
			
			CopyPageCommand = new RelayCommand(CopyPageCommandExecute);
			PasteCommand = new RelayCommand<Point>(PasteCommandExecute, _ => Buffer.HasData<List<StatPageItemViewModel>>());
		}

		/// <summary>
		/// Runs as one undo transaction, so a single undo restores everything. Selected items from
		/// this page and its nested pages are collected with ToList before removal, since removing
		/// changes the collections being read. Each item is removed by its own page, so the undo
		/// step targets that page. Afterwards the selected cells of every remaining table are
		/// cleared.
		/// </summary>
		void DeleteSelectedItemsExecute()
		{
			using (var transaction = new UndoTransaction(UndoRedoManager, "StatPageViewModel.DeleteSelectedItemsExecute")) {
				GetAllItems()
					.Where(_ => _.IsSelected)
					.ToList()
					.ForEach(_ => _.FindParent<StatPageViewModel>().RemoveItem(_));
				GetAllItems().Select(_ => _.Content)
					.OfType<StatsTableViewModel>()
					.ForEach(_ => _.ClearCells(_.SelectedCells));
			}
		}

		/// <summary>
		/// Each buffered item is cloned from its current model, so the same buffer can be pasted
		/// many times into independent items. All items get the same top-left point and stack
		/// there, and every add and selection happens inside one transaction so one undo removes
		/// the whole paste.
		/// </summary>
		void PasteCommandExecute(Point point)
		{
			List<StatPageItemViewModel> items = Buffer.GetData<List<StatPageItemViewModel>>();
			if (items == null)
				return;

			using (var transaction = new UndoTransaction(UndoRedoManager, "Paste Items")) {
				foreach (StatPageItemViewModel item in items) {
					var viewModel = StatPageItemViewModelFactory.GetViewModel(item.GetModel().CloneByProto(), UndoRedoManager, this);
					viewModel.Bounds.X = point.X;
					viewModel.Bounds.Y = point.Y;
					// Add item to the container and select it.		
					AddItem(viewModel, true).IsSelected = true;
				}
			}
		}

		private void MassReplaceDisplayOptionsExecute()
		{
			// Taken once before the loop, so every selected holder receives the same option set.
			DisplayOptions displayOptions = DefaultDisplayOptionsProvider.DisplayOptions.GetModel();
			var parents = new List<StatsTableViewModel>();
			using (var transaction = new UndoTransaction(UndoRedoManager, "Mass replace display options"))
			{
				// Each selected holder keeps its own options with the shared defaults merged in
				// through ReplaceOptions, whereas MassApplyDisplayOptionsExecute overwrites them
				// with a copy of the defaults. Parent tables of changed cells are collected once
				// each.
				foreach (IHasDisplayOptionsViewModel hasDisplayOptionsViewModel in GetSelectedDisplayOptionsProviders())
				{
					UndoRedoHelper.SetModel(hasDisplayOptionsViewModel.DisplayOptions, hasDisplayOptionsViewModel.DisplayOptions.GetModel().ReplaceOptions(displayOptions).CloneByProto(), UndoRedoManager, new ObjectCopierProto());
					if (hasDisplayOptionsViewModel is StatsTableCellViewModel) {
						parents.AddIfNotContains(
							hasDisplayOptionsViewModel.Cast<StatsTableCellViewModel>().ParentTable);
					}
				}
			}
			// Table markers are refreshed after the transaction has closed, once per affected
			// table rather than once per cell.
			parents.ForEach(_ => _.UpdateDisplayOptionsMarkerOnSelection());
		}

		private void MassApplyDisplayOptionsExecute()
		{
			DisplayOptions displayOptions = DefaultDisplayOptionsProvider.DisplayOptions.GetModel();
			var parents = new List<StatsTableViewModel>();
			using (var transaction = new UndoTransaction(UndoRedoManager, "Mass apply display options"))
			{
				foreach (IHasDisplayOptionsViewModel hasDisplayOptionsViewModel in GetSelectedDisplayOptionsProviders())
				{
					// Every selected holder gets its own clone of the defaults, so later edits to
					// one holder do not reach the others.
					UndoRedoHelper.SetModel(hasDisplayOptionsViewModel.DisplayOptions, displayOptions.CloneByProto(), UndoRedoManager, new ObjectCopierProto());
					if (hasDisplayOptionsViewModel is StatsTableCellViewModel) {
						parents.AddIfNotContains(
							hasDisplayOptionsViewModel.Cast<StatsTableCellViewModel>().ParentTable);
					}
				}
			}
			parents.ForEach(_ => _.UpdateDisplayOptionsMarkerOnSelection());
		}

		/// <summary>
		/// The table size is estimated from the column and row counts and the centre is shifted
		/// back by half of it; for example, an estimated 300x200 table with centre (500,400) is
		/// created at (350,300) through CreateTableCommand with the same counts.
		/// </summary>
		private void CreateTableInCenterCommandExecute(CreateTableCommandParameter tableParameter)
		{
			Size tableSize = StatsTableViewModel.GetEstimatedTableSize(tableParameter.TableSize.Columns, tableParameter.TableSize.Rows);
			Point point = VisibleAreaCenter.Shift(-tableSize.Width/2, -tableSize.Height/2);
			CreateTableCommand.Execute(new CreateTableCommandParameter(point.X, point.Y, tableParameter.TableSize.Columns, tableParameter.TableSize.Rows));
		}

		private bool MassCloneCanExecute()
		{
			return StatPageItems.Any(_ => _.IsSelected && (_.Content is IFilterContainer || _.Content is IMassCloneable));
		}

		/// <summary>
		/// Shows the dialog with the distinct filter ids found in selected items and in the cells
		/// of selected tables. A null result means the dialog was dismissed and nothing changes.
		/// Clones are gathered in a list before being added, because adding inside the loop would
		/// change StatPageItems while it is enumerated. One MassCloneHelper is shared by all the
		/// clones.
		/// </summary>
		private void MassCloneCommandExecute()
		{
			var massCloneDialog = Workflow.Get<IMassCloneDialogService>();
			MassCloneDialogResult result = massCloneDialog.ShowDialog(
				StatPageItems
				.Where(_ => _.IsSelected)
				.Select(_ => _.Content)
				.OfType<IFilterContainer>()
				.Select(_ => _.FilterId)
					// Include filters from table cells
				.Union(StatPageItems.Where(_ => _.IsSelected)
					.Select(_ => _.Content)
						.OfType<StatsTableViewModel>()
						.SelectMany(_ => _.Cells)
						.Select(_ => _.Content)
						.OfType<IFilterContainer>()
						.Select(_ => _.FilterId))
					.Distinct()
					.ToList());
			
			var massCloneHelper = new MassCloneHelper();
			
			if (result == null) {
				return;
			}
			
			var clones = new List<StatPageItemViewModel>();
			foreach (var item in StatPageItems) {
				if (item.IsSelected) {
					clones.Add(item.MassClone(result, this, massCloneHelper).Cast<StatPageItemViewModel>());
				}
			}
			clones.ForEach(_ => AddItem(_, true));
		}

		/// <summary>
		/// Returns this page's items plus, recursively, the items of the currently selected page of
		/// each popup item; pages of a popup that are not selected are left out, and Union drops
		/// duplicates.
		/// </summary>
		public IEnumerable<StatPageItemViewModel> GetAllItems()
		{
			return StatPageItems.Union(
				StatPageItems
					.Select(_ => _.Content)
					.OfType<PopupViewModel>()
					.Select(_ => _.SelectedStatPage)
					.NotNull()
					.SelectMany(_ => _.GetAllItems()));
		}

		/// <summary>
		/// The new popup starts with exactly one page titled "new tab", with this page as its
		/// parent.
		/// </summary>
		public PopupViewModel CreateTabs()
		{
			return new PopupViewModel(
				new Popup
				{
					StatPages = new List<StatPage>
					{
						new StatPage
						{
							Title = "new tab"
						}
					}
				}, this);
		}

		public IEnumerable<IHasDisplayOptionsViewModel> GetSelectedDisplayOptionsProviders()
		{
			return _selectedElements.OfType<IHasDisplayOptionsViewModel>();
		}
		
		/// <summary>
		/// Exactly one selected element of any kind becomes the provider itself. Two or more with
		/// at least two display-option holders among them give the shared default provider.
		/// Anything else, such as an empty selection or two items of which only one holds display
		/// options, gives null.
		/// </summary>
		private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (_selectedElements.Count == 1)
			{
				SelectedPropertiesProvider = _selectedElements[0];
				return;
			}
			if (_selectedElements.Count > 0 && _selectedElements.CountAtLeast(2, _ => _ is IHasDisplayOptionsViewModel))
			{
				SelectedPropertiesProvider = DefaultDisplayOptionsProvider;
				return;
			}
			SelectedPropertiesProvider = null;
		}
		
		private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Runs on every change, so the flag always reflects the current count.
			IsItemsCollectionEmpty = StatPageItems.Count == 0;
		}
	
		/// <summary>
		/// Clears the selection from the outermost page down before adding, so the creation
		/// commands can then make the new item the only selection.
		/// </summary>
		public StatPageItemViewModel UnselectAllAndAddItem(StatPageItemViewModel item, bool pushUndo = true)
		{
			UnselectAllInRoot();
			return AddItem(item, pushUndo);
		}

		/// <summary>
		/// Atomic add operation.
		/// Pushes undo operations.
		/// Use this method to add items from UI or from another viewmodel
		/// </summary>
        /// <param name="item"></param>
		/// <param name="pushUndo"></param>
		public StatPageItemViewModel AddItem(StatPageItemViewModel item, bool pushUndo = true)
		{
			return InsertItem(item, StatPageItems.Count, pushUndo);
		}
		
		/// <summary>
		/// Atomic insert operation.
		/// Pushes undo operations.
		/// Use this method to insert items from UI or from another viewmodel
		/// </summary>
        /// <param name="item"></param>
        /// <param name="index"></param>
		public StatPageItemViewModel InsertItem(StatPageItemViewModel item, int index, bool pushUndo = true)
		{
			// The undo step is pushed before the insert and removes the item again. The item's
			// selection events are wired to this page, a table's cell-focus events too, and Parent
			// is set last. RemoveItem undoes each of these subscriptions.
			if (pushUndo) {
				UndoRedoManager.Push(_ => _.RemoveItem(item), this);
			}
			StatPageItems.Insert(index, item);
			item.Selected += item_Selected;
			item.Unselected += item_Unselected;
			
			if (item is StatsTablePageItemViewModel) {
				item.Cast<StatsTablePageItemViewModel>().Content.Cast<StatsTableViewModel>().GotFocusedCell += OnGotFocusedCell;
				item.Cast<StatsTablePageItemViewModel>().Content.Cast<StatsTableViewModel>().LostFocusedCell += OnLostFocusedCell;
			}
			
			item.Parent = this;
			return item;
		}
		
		/// <summary>
		/// Atomic remove operation.
		/// Pushes undo operations.
		/// Use this method to remove item from UI or from another viewmodel
		/// </summary>
		/// <param name="item"></param>
		public void RemoveItem(StatPageItemViewModel item)
		{
			// A null item or one not on this page returns without pushing an undo step. Otherwise
			// an undo step is always pushed that reinserts the item at its old index; for example,
			// removing the third of five items is undone by inserting it back at index 2. The
			// editor is told of the removal when one is found.
			if (item == null)
			{
				return;
			}
			
			var index = StatPageItems.IndexOf(item);
			if (index == -1)
			{
				return;
			}
			
			UndoRedoManager.Push(_ => _.InsertItem(item, index), this);
			
			StatPageItems.RemoveAt(index);
			item.Selected -= item_Selected;
			item.Unselected -= item_Unselected;
			
			if (item is StatsTablePageItemViewModel) {
				item.Cast<StatsTablePageItemViewModel>().Content.Cast<StatsTableViewModel>().GotFocusedCell -= OnGotFocusedCell;
				item.Cast<StatsTablePageItemViewModel>().Content.Cast<StatsTableViewModel>().LostFocusedCell -= OnLostFocusedCell;
			}

			Editor?.OnStatPageItemRemoved(item);
		}
		
		/// <summary>
		/// The selected table and item are updated even during click selection; the selection list
		/// is left alone then, because OnSelectionInitiated adds the element itself.
		/// </summary>
		private void item_Selected(StatPageItemViewModel obj)
		{
			if (obj.Content is StatsTableViewModel) {
				SelectedStatsTable = obj.Content as StatsTableViewModel;
			}
			SelectedStatPageItem = obj;

			if (_selectionInProgress == false) {
				_selectedElements.AddIfNotContains(obj);
			}
		}
		
		private void item_Unselected(StatPageItemViewModel obj)
		{
			if (SelectedStatPageItem == obj)
			{
				SelectedStatPageItem = null;
			}

			if (_selectionInProgress == false)
			{
				_selectedElements.RemoveAll(_ => _ == obj);
			}
		}
		
		/// <summary>
		/// Clears only when the reporting cell is the one currently focused, so a late loss from an
		/// older cell cannot wipe newer focus.
		/// </summary>
		private void OnLostFocusedCell(StatsTableCellViewModel obj)
		{
			if (FocusedCell == obj) {
				FocusedCell = null;
			}
			if (FocusedElement == obj) {
				FocusedElement = null;
			}
		}
		
		/// <summary>
		/// Ignored during click selection, which sets focus itself. Otherwise the cell that took
		/// focus becomes the only selected and focused element: the selection is cleared from the
		/// root page, focus is cleared, then the cell is added, marked selected and focused.
		/// </summary>
		private void OnGotFocusedCell(StatsTableCellViewModel obj)
		{
			if (_selectionInProgress)
			{
				return;
			}
			UnselectAllInRoot();
			ClearFocus();
			_selectedElements.Add(obj);
			obj.IsSelected = true;
			FocusedElement = obj;
		}
	
		/// <summary>
		/// Counts only this page's direct items and their tables' selected cells, not nested pages.
		/// The third check covers the mixed case: one selected item plus one selected cell gives 1
		/// + 1 = 2, which counts as multiple.
		/// </summary>
		public bool HasMultipleSelection()
		{
			int countSelected = StatPageItems.Count(_ => _.IsSelected);
			if (countSelected > 1)
			{
				return true;
			}
			int cellCountSelected = (from table in StatPageItems.OfType<StatsTablePageItemViewModel>() from cell in table.Content.Cast<StatsTableViewModel>().SelectedCells select cell).Count();
			if (cellCountSelected > 1)
			{
				return true;
			}
			if (countSelected + cellCountSelected > 1)
			{
				return true;
			}
			return false;
		}

		private void CopyPageCommandExecute()
		{
			// Stores this page view model itself in the buffer, not a copy.
			Buffer.SetData(this);
		}
		
		public bool OnDragOver(DragInfo obj)
		{
			// Accepts a drag only when it carries a page item.
			return obj.GetData<StatPageItemViewModel>() != null;
		}
		
		/// <summary>
		/// The item is moved to the drop point and added with an undo step, then selected.
		/// </summary>
		public void Receive(DragInfo dragData)
		{
			StatPageItemViewModel item = dragData.GetData<StatPageItemViewModel>();
			if (item == null)
			{
				return;
			}
			item.Bounds.X = dragData.DropPoint.X;
			item.Bounds.Y = dragData.DropPoint.Y;

			item.Parent = this;
			AddItem(item).IsSelected = true;
		}

		public bool IsInnerStatPage
		{
			get
			{
				// True when this page's parent, cast to PopupViewModel, sits inside a page item,
				// meaning the page is nested in another page's tab container. Nested pages ignore
				// clicks, double-clicks and Delete.
				return (this.Parent.Cast<PopupViewModel>().Parent is StatPageItemViewModel);
			}
		}

		/// <summary>
		/// Ctrl or Shift leads to modified selection. A plain click on the element that already has
		/// focus changes nothing, so that element keeps its focus. The event is marked handled in
		/// every case, and the flag is reset before returning.
		/// </summary>
		public void OnSelectionInitiated(SelectionInitiatedArgs e)
		{
			if (IsInnerStatPage) {
				return;
			}
			_selectionInProgress = true;

			if (e.IsControlPressed || e.IsShiftPressed) {
				OnModifiedSelectionInitiated(e);
			}
			else if ((object)e.Source != FocusedElement) {
				OnPlainSelectionInitiated(e);
			}

			e.Handled = true;
			_selectionInProgress = false;
		}
	
		/// <summary>
		/// A left click makes the source the only selected element, gives it focus if it can take
		/// focus, and makes it the range anchor if it is a cell. A right click only acts on a cell
		/// whose table has at most one selected cell, so right-clicking inside a multi-cell
		/// selection keeps that selection; any other right click changes nothing.
		/// </summary>
		void OnPlainSelectionInitiated(SelectionInitiatedArgs e)
		{
			if (e.IsRightButtonPressed == false)
			{
				ClearFocus();
				UnselectAllInRoot();
				AddToSelection(e.Source);
				if (e.Source is IFocusable) {
					SetFocus(e.Source.Cast<IFocusable>());
				}
				if (e.Source is StatsTableCellViewModel) {
					_lastSelectedCell = e.Source.Cast<StatsTableCellViewModel>();
				}
				return;
			}

			var cell = e.Source as StatsTableCellViewModel;
			if (cell == null || cell.ParentTable.SelectedCells.Count > 1) {
				return;
			}
			ClearFocus();
			UnselectAllInRoot();
			AddToSelection(cell);
			SetFocus(cell);
		}

		void OnModifiedSelectionInitiated(SelectionInitiatedArgs e)
		{
			// Shift without Ctrl on a cell selects a range when nothing is selected yet or the
			// last selected element is a cell; Ctrl always toggles.
			if (e.IsControlPressed == false
			    && e.Source is StatsTableCellViewModel
			    && (_selectedElements.Count <= 0 || _selectedElements.LastOrDefault() is StatsTableCellViewModel))
			{
				SelectCellRange(e.Source.Cast<StatsTableCellViewModel>());
				return;
			}

			// The focused element is moved into plain selection before the toggle; for example,
			// with cell A focused, Ctrl-clicking cell B leaves A selected but unfocused, adds B,
			// and makes B the range anchor.
			if (FocusedElement is ISelectable) {
				var focused = FocusedElement;
				ClearFocus();
				AddToSelection(focused.Cast<ISelectable>());
				if (focused is StatsTableCellViewModel) {
					focused.Cast<StatsTableCellViewModel>().ParentTable.UpdateSelectionBorders();
				}
			}
			else {
				ClearFocus();
			}

			if (e.Source.IsSelected) {
				RemoveFromSelection(e.Source);
			}
			else {
				AddToSelection(e.Source);
				if (e.Source is StatsTableCellViewModel) {
					_lastSelectedCell = e.Source.Cast<StatsTableCellViewModel>();
				}
			}

			// Borders of the toggled cell's table are redrawn, and that table becomes the focused
			// table even though no cell keeps focus.
			if (e.Source is StatsTableCellViewModel) {
				e.Source.Cast<StatsTableCellViewModel>().ParentTable.UpdateSelectionBorders();
				FocusedStatsTable = e.Source.Cast<StatsTableCellViewModel>().ParentTable;
			}
		}

		void SelectCellRange(StatsTableCellViewModel source)
		{
			// The anchor is read before the selection and focus are cleared.
			var anchor = _lastSelectedCell;
			UnselectAllInRoot();
			ClearFocus();

			// The rectangle spans both cells' corners; for example, anchor at column 1, row 4 and
			// source at column 3, row 2 give columns 1 to 3 and rows 2 to 4, nine cells. With no
			// anchor, or an anchor in another table, the selection is only cleared.
			if (anchor != null && source.ParentTable == anchor.ParentTable) {
				int minColumn = Math.Min(anchor.Column, source.Column);
				int minRow = Math.Min(anchor.Row, source.Row);
				int maxColumn = Math.Max(anchor.Column, source.Column);
				int maxRow = Math.Max(anchor.Row, source.Row);
				source.ParentTable.GetCells(minColumn, minRow, maxColumn, maxRow).ForEach(x => AddToSelection(x));
			}

			source.ParentTable.UpdateSelectionBorders();
			FocusedStatsTable = source.ParentTable;
		}

		private void ClearFocus()
		{
			if (FocusedElement != null) {
				// Unfocusing the element first, then setting null, lets the FocusedElement setter
				// also clear FocusedCell and FocusedStatsTable.
				FocusedElement.IsFocused = false;
			}
			FocusedElement = null;
		}

		private void SetFocus(IFocusable element)
		{
			element.IsFocused = true;
			FocusedElement = element;
		}

		private void UnselectAllInRoot()
		{
			// Starts at the outermost page, so a selection in a nested page also drops the outer
			// page's selection and its other nested pages' selections.
			var root = this.FindRootParent<StatPageViewModel>();
			if (root != null) {
				root.UnselectAllAndChilds();
			}
		}

		public void UnselectAllAndChilds()
		{
			// A snapshot is iterated because setting IsSelected to false can run item_Unselected,
			// which removes from _selectedElements during the loop.
			_selectedElements.ToList().ForEach(_ => _.IsSelected = false);
			_selectedElements.Clear();
			// Recurses only into popup pages that are themselves selected.
			StatPageItems
				.Select(_ => _.Content)
				.OfType<PopupViewModel>()
				.SelectMany(_ => _.StatPages)
				.Where(_ => _.IsSelected)
				.ForEach(_ => _.UnselectAllAndChilds());
		}

		private void AddToSelection(ISelectable element)
		{
			element.IsSelected = true;
			_selectedElements.AddIfNotContains(element);
		}

		private void RemoveFromSelection(ISelectable element)
		{
			element.IsSelected = false;
			_selectedElements.RemoveIfExists(element);
		}
		
		public void OnDoubleClick()
		{
			// Only the outer page handles double-clicks, and only when a cell has focus; an editor
			// is opened for each entity kind the cell content holds, and a text cell then enters
			// edit mode.
			if (IsInnerStatPage) {
				return;
			}
			StatsTableCellViewModel selectedCell = FocusedElement as StatsTableCellViewModel;
			if (selectedCell == null) {
				return;
			}
			OpenMultiEntityEditor<Filter>(selectedCell);
			OpenMultiEntityEditor<Badge>(selectedCell);
			OpenMultiEntityEditor<ExpressionStat>(selectedCell);
			var textCell = selectedCell.Content as TextCellContentViewModel;
			if (textCell != null) {
				textCell.IsInEditMode = true;
			}
		}
		
		private void OpenMultiEntityEditor<T>(StatsTableCellViewModel selectedCell) where T: MultiEntity
		{
			// Falls back to 0 when the content does not hold this entity kind, and an editor opens
			// only for a nonzero, valid id.
			var entityId = (selectedCell.Content as IMultiEntityContainer<T>)?.EntityId ?? 0;
			if (entityId != 0 && entityId.IsValidEntityId<T>()) {
                Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(entityId.GetEntity<T>());
            }
		}
	
		public IEnumerable<object> GetChildren()
		{
			return StatPageItems;
		}
	
		public void AddTable(int columns, int rows)
		{
			// The table is placed where the context menu was opened.
			CreateTableCommand.Execute(new CreateTableCommandParameter(ContextMenuOpenPoint.X, ContextMenuOpenPoint.Y, columns, rows));
		}
	
		public IEnumerable<StatsTableCellViewModel> GetSelectedCells() {
			return StatPageItems.OfType<StatsTablePageItemViewModel>().Select(_ => _.Content).OfType<StatsTableViewModel>().SelectMany(_ => _.SelectedCells);
		}

		public IEnumerable<StatsTableViewModel> GetStatsTables()
		{
			return StatPageItems.OfType<StatsTablePageItemViewModel>().Select(_ => _.Content).Cast<StatsTableViewModel>();
		}

		public IEnumerable<IFilterContainer> GetAllFilterContainers()
		{
			IEnumerable<ViewModelBase> cells_and_contents = StatPageItems.Select(_ => _.Content);
			// Collects filter containers from item contents, from table cells, and recursively
			// from popups; Union drops containers found twice.
			return cells_and_contents.OfType<IFilterContainer>()
				.Union(cells_and_contents.OfType<StatsTableViewModel>().SelectMany(_ => _.Cells).Select(x => x.Content).OfType<IFilterContainer>())
				.Union(cells_and_contents.OfType<PopupViewModel>().SelectMany(_ => _.GetAllFilterContainers()));
		}

		public IEnumerable<int> GetFilterIds()
		{
			// Combines direct filter ids with ids from contents holding several filters; Union
			// removes duplicate ids.
			return StatPageItems.Select(_ => _.Content).OfType<IFilterContainer>().Select(_ => _.FilterId)
				.Union(StatPageItems.Select(_ => _.Content).OfType<IMultipleFiltersContainer>().SelectMany(_ => _.GetFilterIds()));
		}

		public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
		{
			// The new page copies the title and shares this undo manager, and each item clone is
			// added to it with an undo step.
			var newStatPage = new StatPageViewModel(new StatPage { Title = Title }, UndoRedoManager, parent);
			StatPageItems.ForEach(_ => newStatPage.AddItem(_.MassClone(dialogResult, newStatPage, massCloneHelper).Cast<StatPageItemViewModel>(), true));
			return newStatPage;
		}

		private void CopySelectedItemsExecute()
		{
			// Stores references to the selected items in page order; paste clones their models
			// only at paste time, so edits made before pasting show up in the pasted items.
			Buffer.SetData(StatPageItems.Where(_ => _.IsSelected).ToList());
		}

		private void AddOrdinaryTextCommandExecute(Point point)
		{
			// The tab container item is 800x600, which is why the centred variant shifts by
			// -400,-300.
			UnselectAllAndAddItem(new StatPageItemViewModel(
					new StatPageItem
					{
						Bounds = new Rect(point.X, point.Y, 800, 600)
					},
					CreateTabs(), UndoRedoManager, this)).IsSelected = true;
		}

		private void AddOrdinaryTextInCenterCommandExecute()
		{
			AddTabsCommand.Execute(VisibleAreaCenter.Shift(-400, -300));
		}

		private void AddNotesContainerCommandExecute(Point point)
		{
			// The notes item is 400x300, matching the -200,-150 shift of the centred variant.
			UnselectAllAndAddItem(new StatPageItemViewModel(
					new StatPageItem
					{
						Bounds = new Rect(point.X, point.Y, 400, 300)
					},
					new NotesContainerViewModel(new NotesContainer(), null), UndoRedoManager, this)).IsSelected = true;
		}
		
		private void AddNotesContainerInCenterCommandExecute()
		{
			AddNotesContainerCommands.Execute(VisibleAreaCenter.Shift(-200, -150));
		}
		
		private void CreateTableCommandExecute(CreateTableCommandParameter tableParameter)
		{
            // Width and height are left as NaN, and the table is built from the column and row
            // counts with an empty cell array.
            UnselectAllAndAddItem(new StatsTablePageItemViewModel(
                new StatPageItem
                {
                    Bounds = new Rect(tableParameter.Point.X, tableParameter.Point.Y, double.NaN, double.NaN)
                },
                new StatsTableViewModel(
                    new StatsTable(tableParameter.TableSize.Columns, tableParameter.TableSize.Rows, Array.Empty<StatsTableCell>()), UndoRedoManager, null), UndoRedoManager, this)).IsSelected = true;
		}
		
		private void AddPreflopDiagramCommandExecute(Point point)
		{
			// The size id comes from the configuration's last created diagram size, which the
			// centred variant also uses to shift by half the diagram edge.
			UnselectAllAndAddItem(new PreflopDiagramPageItemViewModel(
					new StatPageItem
					{
						Bounds = new Rect(point.X, point.Y, double.NaN, double.NaN)
					},
					new PreflopDiagramViewModel(
						new PreflopDiagramOptions
						{
							SizeId = ConfigPreflopDiagram.I.LastCreatedDiagramSizeId
						}, UndoRedoManager, null),
					UndoRedoManager,
					this))
				.IsSelected = true;
		}
		
		private void AddPreflopDiagramInCenterCommandExecute()
		{
			AddPreflopDiagramCommand.Execute(VisibleAreaCenter.Shift(-PreflopDiagramAllowedSizes.GetPreflopDiagramSize(ConfigPreflopDiagram.I.LastCreatedDiagramSizeId).Edge / 2,
				-PreflopDiagramAllowedSizes.GetPreflopDiagramSize(ConfigPreflopDiagram.I.LastCreatedDiagramSizeId).Edge / 2));
		}

		private void AddHandsContainerCommandExecute(Point point)
		{
			// The hands item is 600x600, matching the -300,-300 shift of the centred variant.
			UnselectAllAndAddItem(new StatPageItemViewModel(
					new StatPageItem
					{
						Bounds = new Rect(point.X, point.Y, 600, 600),
					},
					new HandsContainerViewModel(new HandsContainer(), UndoRedoManager, null), UndoRedoManager, this)).IsSelected = true;
		}
		
		private void AddHandsContainerInCenterCommandExecute()
		{
			AddHandsContainerCommand.Execute(VisibleAreaCenter.Shift(-300, -300));
		}

		void RenameCommandExecute()
		{
			IsHeaderInEditMode = true;
		}

		public void OnEmptySpaceClick()
		{
			// Clears the selection from the root page down, then reports this page to the editor
			// as the selected element.
			UnselectAllInRoot();
			Editor.OnItemInWorkingAreaSelected(this);
		}
	
		public override string ToString()
		{
			return this.Title;
		}
	
		/// <summary>
		/// With neither Ctrl nor Alt as the modifier state, a text key or Return on a focused text
		/// cell starts editing. Return opens edit mode as it is, and a text key seeds the edit
		/// buffer with its character, upper case under Shift and lower case otherwise, so A gives
		/// "a" and Shift+A gives "A". Delete on an outer page runs the delete-selected command, and
		/// every other key returns false as unhandled.
		/// </summary>
		public bool OnKeyPressed(KeyEventArgs e) {
			if (Keyboard.Modifiers != ModifierKeys.Control &&
			    Keyboard.Modifiers != ModifierKeys.Alt &&
			    (e.Key.IsText() || e.Key == Key.Return)) {
				var focusedCell = FocusedElement as StatsTableCellViewModel;
				var textCell = focusedCell?.Content as TextCellContentViewModel;
				if (textCell != null) {
					if (e.Key == Key.Return) {
						textCell.IsInEditMode = true;
					}
					else {
						textCell.EditableCharBuf = (Keyboard.Modifiers == ModifierKeys.Shift) ? e.Key.ToChar().ToString().ToUpper() : e.Key.ToChar().ToString().ToUpper().ToLower();
						textCell.IsInEditMode = true;
					}
					return true;
				}
			}

			if (IsInnerStatPage || e.Key != Key.Delete) {
				return false;
			}
			DeleleSelectedItemsCommand.Execute(null);
			return true;
		}
	}
}
