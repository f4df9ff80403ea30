/*
 * Edits the postflop diagram settings through a view model that mirrors a ConfigPostflopDiagram.
 * SetModel copies the display options and six street group lists (three plus three Omaha) into
 * notifying properties, and GetModel writes them back into a supplied model, turning each selected
 * group list into a list of group Ids. Most property setters store their field and then raise a
 * change notification with the property name, so bound views refresh. Three reset commands ask for
 * confirmation and, on Yes, reload one part (general options, groups or Omaha groups) from a fresh
 * model through the same private loaders SetModel uses.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Config
{
	public class ConfigPostflopDiagramViewModel : ConfigViewModelBase<ConfigPostflopDiagram>
	{
		/// <summary>
		/// Passes model, setModel and parent unchanged to the base. This constructor assigns no
		/// field itself, so the group properties stay null until SetModel has run.
		/// </summary>
		public ConfigPostflopDiagramViewModel(ConfigPostflopDiagram model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		private bool _isVertical;

		private bool _showPercents;

		private bool _showHandsCount;

		private bool _showWeakHandsPercent;

		private bool _indicatorsHasEqualSizes;

		private bool _divideValuesByWtsd;

		private double _handsCountFontSize;

		private double _weakHandsPercentFontSize;

		/// <summary>
		/// The three grouping thresholds below are held only in this view model, because SetModel
		/// and GetModel neither read nor write them.
		/// </summary>
		private int _minHandsCountToGroup;

		private int _maxHandsCountToGroup;

		private int _handsPerGroup;

		/// <summary>
		/// Assigned only through AvailableGroups from outside; none of the loaders in this class
		/// set it.
		/// </summary>
		private AvailableFilterGroupsViewModel _availableGroups;

		private SelectedFilterGroupsViewModel _flopGroups;

		private SelectedFilterGroupsViewModel _turnGroups;

		private SelectedFilterGroupsViewModel _riverGroups;

		private SelectedFilterGroupsViewModel _flopGroupsOmaha;

		private SelectedFilterGroupsViewModel _turnGroupsOmaha;

		private SelectedFilterGroupsViewModel _riverGroupsOmaha;

		private bool _excludeIfFacedRaiseOrBetInRangeResearch;

		private bool _excludeIfFacedRaiseOrBetInHudPopups;

		/// <summary>
		/// Option lists for the two minimum cell height pickers; this class never fills them
		/// itself.
		/// </summary>
		private List<int> _availableMinHeightPerCellInHud;

		private List<int> _availableMinHeightPerCellInPopup;

		private int _minHeightPerCellInHud;

		private int _minHeightPerCellInPopup;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(ConfigPostflopDiagram model)
		{
			// The three loaders touch disjoint properties, so each can also run on its own, as the
			// reset commands do.
			SetGeneralOptions(model);
			SetGroups(model);
			SetOmahaGroups(model);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ConfigPostflopDiagram GetModel(ConfigPostflopDiagram model)
		{
			// Writes into and returns the caller's instance rather than a new one. The grouping
			// thresholds, AvailableGroups and the available height lists are not copied back.
			model.IsVertical = IsVertical;
			model.ShowPercents = ShowPercents;
			model.ShowHandsCount = ShowHandsCount;
			model.ShowWeakHandsPercent = ShowWeakHandsPercent;
			model.IndicatorsHasEqualSizes = IndicatorsHasEqualSizes;
			model.DivideValuesByWtsd = DivideValuesByWtsd;
			model.HandsCountFontSize = HandsCountFontSize;
			model.WeakHandsPercentFontSize = WeakHandsPercentFontSize;
			// Each street list is rebuilt as a new list of Ids, in the order the selected view
			// model's GetModel yields them, and replaces whatever list the model held. FlopGroups
			// and the other group properties must be non-null here, so SetModel has to have run
			// first.
			model.FlopGroups = (from x in FlopGroups.GetModel()
			select x.Id).ToList();
			model.TurnGroups = (from x in TurnGroups.GetModel()
			select x.Id).ToList();
			model.RiverGroups = (from x in RiverGroups.GetModel()
			select x.Id).ToList();
			// The Omaha lists use the same Id conversion but are stored separately from the
			// non-Omaha lists, so each set can be edited and reset independently.
			model.FlopGroupsOmaha = (from x in FlopGroupsOmaha.GetModel()
			select x.Id).ToList();
			model.TurnGroupsOmaha = (from x in TurnGroupsOmaha.GetModel()
			select x.Id).ToList();
			model.RiverGroupsOmaha = (from x in RiverGroupsOmaha.GetModel()
			select x.Id).ToList();
			model.ExcludeIfFacedRaiseOrBetInRangeResearch = ExcludeIfFacedRaiseOrBetInRangeResearch;
			model.ExcludeIfFacedRaiseOrBetInHudPopups = ExcludeIfFacedRaiseOrBetInHudPopups;
			model.MinHeightPerCellInHud = MinHeightPerCellInHud;
			model.MinHeightPerCellInPopup = MinHeightPerCellInPopup;
			return model;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetGeneralOptions(ConfigPostflopDiagram model)
		{
			// Copies scalar options only. Each assignment goes through its setter, so a reset
			// raises one change notification per option.
			IsVertical = model.IsVertical;
			ShowPercents = model.ShowPercents;
			ShowHandsCount = model.ShowHandsCount;
			ShowWeakHandsPercent = model.ShowWeakHandsPercent;
			IndicatorsHasEqualSizes = model.IndicatorsHasEqualSizes;
			DivideValuesByWtsd = model.DivideValuesByWtsd;
			HandsCountFontSize = model.HandsCountFontSize;
			WeakHandsPercentFontSize = model.WeakHandsPercentFontSize;
			ExcludeIfFacedRaiseOrBetInHudPopups = model.ExcludeIfFacedRaiseOrBetInHudPopups;
			ExcludeIfFacedRaiseOrBetInRangeResearch = model.ExcludeIfFacedRaiseOrBetInRangeResearch;
			MinHeightPerCellInPopup = model.MinHeightPerCellInPopup;
			MinHeightPerCellInHud = model.MinHeightPerCellInHud;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetGroups(ConfigPostflopDiagram model)
		{
			// The stored ids are first turned into FilterGroup entities through GetEntities. Each
			// street then gets a new SelectedFilterGroupsViewModel with its own UndoRedoManager,
			// so undo history is kept per list and is dropped whenever the list is reloaded.
			FlopGroups = new SelectedFilterGroupsViewModel(model.FlopGroups.GetEntities<FilterGroup>().ToList(), new UndoRedoManager(), null);
			TurnGroups = new SelectedFilterGroupsViewModel(model.TurnGroups.GetEntities<FilterGroup>().ToList(), new UndoRedoManager(), null);
			RiverGroups = new SelectedFilterGroupsViewModel(model.RiverGroups.GetEntities<FilterGroup>().ToList(), new UndoRedoManager(), null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetOmahaGroups(ConfigPostflopDiagram model)
		{
			// Same construction as SetGroups, but for the Omaha lists. Keeping it separate lets
			// ResetToDefaultGroupsOmaha reload these three without touching the others.
			FlopGroupsOmaha = new SelectedFilterGroupsViewModel(model.FlopGroupsOmaha.GetEntities<FilterGroup>().ToList(), new UndoRedoManager(), null);
			TurnGroupsOmaha = new SelectedFilterGroupsViewModel(model.TurnGroupsOmaha.GetEntities<FilterGroup>().ToList(), new UndoRedoManager(), null);
			RiverGroupsOmaha = new SelectedFilterGroupsViewModel(model.RiverGroupsOmaha.GetEntities<FilterGroup>().ToList(), new UndoRedoManager(), null);
		}

		public bool IsVertical
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isVertical;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isVertical = value;
				// Raises the notification with a literal name, so renaming the property means
				// changing this string too. The notification fires even when the new value equals
				// the old one.
				RaisePropertyChanged("IsVertical");
			}
		}

		public bool ShowPercents
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _showPercents;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_showPercents = value;
				RaisePropertyChanged("ShowPercents");
			}
		}

		public bool ShowHandsCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _showHandsCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_showHandsCount = value;
				RaisePropertyChanged("ShowHandsCount");
			}
		}

		public bool ShowWeakHandsPercent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _showWeakHandsPercent;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_showWeakHandsPercent = value;
				RaisePropertyChanged("ShowWeakHandsPercent");
			}
		}

		public bool IndicatorsHasEqualSizes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _indicatorsHasEqualSizes;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_indicatorsHasEqualSizes = value;
				RaisePropertyChanged("IndicatorsHasEqualSizes");
			}
		}

		public bool DivideValuesByWtsd
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _divideValuesByWtsd;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_divideValuesByWtsd = value;
				RaisePropertyChanged("DivideValuesByWtsd");
			}
		}

		/// <summary>
		/// Stored as given with no range check, so a zero or negative size passes straight through
		/// to the model on GetModel.
		/// </summary>
		public double HandsCountFontSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _handsCountFontSize;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_handsCountFontSize = value;
				RaisePropertyChanged("HandsCountFontSize");
			}
		}

		public double WeakHandsPercentFontSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _weakHandsPercentFontSize;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_weakHandsPercentFontSize = value;
				RaisePropertyChanged("WeakHandsPercentFontSize");
			}
		}

		/// <summary>
		/// Neither loaded by SetModel nor saved by GetModel, so its value lasts only as long as
		/// this view model instance.
		/// </summary>
		public int MinHandsCountToGroup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _minHandsCountToGroup;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_minHandsCountToGroup = value;
				RaisePropertyChanged("MinHandsCountToGroup");
			}
		}

		public int MaxHandsCountToGroup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _maxHandsCountToGroup;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_maxHandsCountToGroup = value;
				RaisePropertyChanged("MaxHandsCountToGroup");
			}
		}

		public int HandsPerGroup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _handsPerGroup;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_handsPerGroup = value;
				RaisePropertyChanged("HandsPerGroup");
			}
		}

		/// <summary>
		/// The selected group lists are built without reference to this property, so changing it
		/// does not rebuild them.
		/// </summary>
		public AvailableFilterGroupsViewModel AvailableGroups
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _availableGroups;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_availableGroups = value;
				RaisePropertyChanged("AvailableGroups");
			}
		}

		/// <summary>
		/// Replaced wholesale by SetGroups rather than mutated. The change notification is what
		/// lets bindings pick up the new instance and its new undo manager.
		/// </summary>
		public SelectedFilterGroupsViewModel FlopGroups
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _flopGroups;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_flopGroups = value;
				RaisePropertyChanged("FlopGroups");
			}
		}

		public SelectedFilterGroupsViewModel TurnGroups
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _turnGroups;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_turnGroups = value;
				RaisePropertyChanged("TurnGroups");
			}
		}

		public SelectedFilterGroupsViewModel RiverGroups
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _riverGroups;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_riverGroups = value;
				RaisePropertyChanged("RiverGroups");
			}
		}

		public SelectedFilterGroupsViewModel FlopGroupsOmaha
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _flopGroupsOmaha;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_flopGroupsOmaha = value;
				RaisePropertyChanged("FlopGroupsOmaha");
			}
		}

		public SelectedFilterGroupsViewModel TurnGroupsOmaha
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _turnGroupsOmaha;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_turnGroupsOmaha = value;
				RaisePropertyChanged("TurnGroupsOmaha");
			}
		}

		public SelectedFilterGroupsViewModel RiverGroupsOmaha
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _riverGroupsOmaha;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_riverGroupsOmaha = value;
				RaisePropertyChanged("RiverGroupsOmaha");
			}
		}

		public bool ExcludeIfFacedRaiseOrBetInRangeResearch
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _excludeIfFacedRaiseOrBetInRangeResearch;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_excludeIfFacedRaiseOrBetInRangeResearch = value;
				RaisePropertyChanged("ExcludeIfFacedRaiseOrBetInRangeResearch");
			}
		}

		public bool ExcludeIfFacedRaiseOrBetInHudPopups
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _excludeIfFacedRaiseOrBetInHudPopups;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_excludeIfFacedRaiseOrBetInHudPopups = value;
				RaisePropertyChanged("ExcludeIfFacedRaiseOrBetInHudPopups");
			}
		}

		/// <summary>
		/// Unlike the other properties, this setter raises no change notification. Assigning a new
		/// list after binding therefore does not update bound views by itself.
		/// </summary>
		public List<int> AvailableMinHeightPerCellInHud
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _availableMinHeightPerCellInHud;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_availableMinHeightPerCellInHud = value;
			}
		}

		public List<int> AvailableMinHeightPerCellInPopup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _availableMinHeightPerCellInPopup;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_availableMinHeightPerCellInPopup = value;
			}
		}

		/// <summary>
		/// Stored as a plain int; nothing here checks that the value appears in
		/// AvailableMinHeightPerCellInHud.
		/// </summary>
		public int MinHeightPerCellInHud
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _minHeightPerCellInHud;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_minHeightPerCellInHud = value;
				RaisePropertyChanged("MinHeightPerCellInHud");
			}
		}

		public int MinHeightPerCellInPopup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _minHeightPerCellInPopup;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_minHeightPerCellInPopup = value;
				RaisePropertyChanged("MinHeightPerCellInPopup");
			}
		}

		/// <summary>
		/// Each read builds a new RelayCommand around the reset method with no can-execute
		/// condition, and no command instance is kept between reads.
		/// </summary>
		public System.Windows.Input.ICommand ResetToDefaultGeneralOptionsCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new RelayCommand(ResetToDefaultGeneralOptions);
			}
		}

		public System.Windows.Input.ICommand ResetToDefaultGroupsCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new RelayCommand(ResetToDefaultGroups);
			}
		}

		public System.Windows.Input.ICommand ResetToDefaultGroupsCommandOmaha
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new RelayCommand(ResetToDefaultGroupsOmaha);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetToDefaultGeneralOptions()
		{
			// The reset applies only on Yes; No and Cancel both leave the current values
			// untouched.
			if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(ZenreVex.Properties.Common.AreYouSure, false) == System.Windows.MessageBoxResult.Yes)
			{
				// General options come from a plain new ConfigPostflopDiagram, whereas the group
				// resets call Default() on it. The values loaded here are therefore whatever the
				// model's constructor and initialisers produce.
				SetGeneralOptions(new ConfigPostflopDiagram());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetToDefaultGroups()
		{
			if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(ZenreVex.Properties.Common.AreYouSure, false) == System.Windows.MessageBoxResult.Yes)
			{
				// Default() is called on a new model and only its FlopGroups, TurnGroups and
				// RiverGroups are loaded. The Omaha lists and general options stay as they are.
				SetGroups(new ConfigPostflopDiagram().Default());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetToDefaultGroupsOmaha()
		{
			if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(ZenreVex.Properties.Common.AreYouSure, false) == System.Windows.MessageBoxResult.Yes)
			{
				// Reloads only the three Omaha lists, each with a fresh undo manager, so their
				// earlier undo history is dropped.
				SetOmahaGroups(new ConfigPostflopDiagram().Default());
			}
		}
	}
}
