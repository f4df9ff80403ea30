/*
 * Mirrors a Positions flag value as eleven bindable booleans, one per seat, and converts them
 * back. SetModel splits a value into the booleans, and GetModel ORs the set ones together. Every
 * setter raises PropertyChanged, and the view model listens to its own event to recompute
 * IsAllPositionsSelected, which is true only when all eleven flags are set.
 */
using System.ComponentModel;
using System.Windows.Input;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor {
	public class PositionsDialogViewModel : ViewModelBase<Positions> {
		private bool isBB;
		private bool isSB;
		private bool isBTN;
		private bool isCO;
		private bool isMP2;
		private bool isMP1;
		private bool isMP;
		private bool isStraddle;
		private bool isUTG2;
		private bool isUTG1;
		private bool isUTG;
		private bool isAllPositionsSelected;
		private ICommand checkAllCommand;
		private ICommand uncheckAllCommand;

		public PositionsDialogViewModel(Positions model)
			: base(model) {
			CheckAllCommand = new RelayCommand(checkAll);
			UncheckAllCommand = new RelayCommand(uncheckAll);
			// Subscribing first makes every later setter refresh IsAllPositionsSelected; the
			// direct call seeds it from the current booleans, passing a name other than
			// IsAllPositionsSelected so the early return is skipped.
			PropertyChanged += onChanged;
			onChanged(this, new PropertyChangedEventArgs(nameof(IsBB)));
		}

		public bool IsBB {
			get => isBB;
			set {
				isBB = value;
				RaisePropertyChanged();
			}
		}

		public bool IsSB {
			get => isSB;
			set {
				isSB = value;
				RaisePropertyChanged();
			}
		}

		public bool IsBTN {
			get => isBTN;
			set {
				isBTN = value;
				RaisePropertyChanged();
			}
		}

		public bool IsCO {
			get => isCO;
			set {
				isCO = value;
				RaisePropertyChanged();
			}
		}

		public bool IsMP2 {
			get => isMP2;
			set {
				isMP2 = value;
				RaisePropertyChanged();
			}
		}

		public bool IsMP1 {
			get => isMP1;
			set {
				isMP1 = value;
				RaisePropertyChanged();
			}
		}

		public bool IsMP {
			get => isMP;
			set {
				isMP = value;
				RaisePropertyChanged();
			}
		}

		public bool IsStraddle {
			get => isStraddle;
			set {
				isStraddle = value;
				RaisePropertyChanged();
			}
		}

		public bool IsUTG2 {
			get => isUTG2;
			set {
				isUTG2 = value;
				RaisePropertyChanged();
			}
		}

		public bool IsUTG1 {
			get => isUTG1;
			set {
				isUTG1 = value;
				RaisePropertyChanged();
			}
		}

		public bool IsUTG {
			get => isUTG;
			set {
				isUTG = value;
				RaisePropertyChanged();
			}
		}

		public bool IsAllPositionsSelected {
			get => isAllPositionsSelected;
			set {
				isAllPositionsSelected = value;
				RaisePropertyChanged();
			}
		}

		public ICommand CheckAllCommand {
			get => checkAllCommand;
			set => checkAllCommand = value;
		}

		public ICommand UncheckAllCommand {
			get => uncheckAllCommand;
			set => uncheckAllCommand = value;
		}

		/// <summary>
		/// Sets all of positions be checked.
		/// </summary>
		private void checkAll() {
			// IsAllPositionsSelected is recomputed after each assignment and, unless already true,
			// turns true only at the last one.
			IsBB = true;
			IsSB = true;
			IsBTN = true;
			IsCO = true;
			IsMP = true;
			IsMP1 = true;
			IsMP2 = true;
			IsUTG = true;
			IsUTG1 = true;
			IsUTG2 = true;
			IsStraddle = true;
		}

		/// <summary>
		/// Sets all of positions be unchecked.
		/// </summary>
		private void uncheckAll() {
			// The first assignment already drops IsAllPositionsSelected to false if it was true.
			IsBB = false;
			IsSB = false;
			IsBTN = false;
			IsCO = false;
			IsMP = false;
			IsMP1 = false;
			IsMP2 = false;
			IsUTG = false;
			IsUTG1 = false;
			IsUTG2 = false;
			IsStraddle = false;
		}

		public override void SetModel(Positions model) {
			// Setters don't compare values, so every call raises eleven notifications; e.g. model
			// = BB | SB leaves IsBB and IsSB true and the other nine false.
			IsBB = (model & Positions.BB) != 0;
			IsBTN = (model & Positions.BTN) != 0;
			IsCO = (model & Positions.CO) != 0;
			IsMP = (model & Positions.MP) != 0;
			IsMP1 = (model & Positions.MP1) != 0;
			IsMP2 = (model & Positions.MP2) != 0;
			IsSB = (model & Positions.SB) != 0;
			IsUTG = (model & Positions.UTG) != 0;
			IsUTG1 = (model & Positions.UTG1) != 0;
			IsUTG2 = (model & Positions.UTG2) != 0;
			IsStraddle = (model & Positions.Straddle) != 0;
		}

		public override Positions GetModel(Positions model) {
			// The incoming value is discarded, so only IsBTN and IsCO true yields BTN | CO
			// whatever was passed.
			model = 0;

			if (IsBB)
				model |= Positions.BB;

			if (IsBTN)
				model |= Positions.BTN;

			if (IsCO)
				model |= Positions.CO;

			if (IsMP)
				model |= Positions.MP;

			if (IsMP1)
				model |= Positions.MP1;

			if (IsMP2)
				model |= Positions.MP2;

			if (IsSB)
				model |= Positions.SB;

			if (IsUTG)
				model |= Positions.UTG;

			if (IsUTG1)
				model |= Positions.UTG1;

			if (IsUTG2)
				model |= Positions.UTG2;

			if (IsStraddle)
				model |= Positions.Straddle;

			return model;
		}

		private void onChanged(object sender, PropertyChangedEventArgs e) {
			// Setting IsAllPositionsSelected below raises this same event; returning here stops
			// the recursion.
			if (e.PropertyName == nameof(IsAllPositionsSelected))
				return;

			var isAll = GetModel() == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB);

			// Assigning only on a real change avoids redundant notifications to bound views.
			if (isAll != IsAllPositionsSelected)
				IsAllPositionsSelected = isAll;
		}
	}
}
