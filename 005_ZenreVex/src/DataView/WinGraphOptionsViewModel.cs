/*
 * Edits a WinGraphOptions model through bindable flags for which won-amount lines are shown and
 * through the chosen amount unit. SetModel copies the model into the properties, and GetModel
 * writes them back into the passed instance and returns that same instance. Every setter raises a
 * change notification, and the constructor turns each one into GraphOptionsChanged.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
	public class WinGraphOptionsViewModel : ViewModelBase<WinGraphOptions>
	{
		private bool _isNetWonShown;
		private bool _isWonWithoutSdShown;
		private bool _isWonAtSdShown;
		private bool _isAllinEvShown;
		private AmountUnits _amountUnits;

		/// <summary>
		/// Tournament graphs offer chips, big blinds and the main currency; cash graphs offer big
		/// blinds and every currency.
		/// </summary>
		public WinGraphOptionsViewModel(WinGraphOptions model, bool isTourneyGraphOptions) : base(model)
		{
			IsTourneyGraphOptions = isTourneyGraphOptions;
			// Only the tournament list depends on configuration, through the main currency; the
			// cash list is fixed, with BigBlind last.
			PossibleAmountUnits = isTourneyGraphOptions
				? new List<AmountUnits> { AmountUnits.Chip, AmountUnits.BigBlind, ConfigCurrencies.I.MainCurrency.ToAmountUnits() }
				: new List<AmountUnits> { AmountUnits.USD, AmountUnits.EUR, AmountUnits.GBP, AmountUnits.RMB, AmountUnits.INR, AmountUnits.BigBlind };
			// The setters notify even when the value is unchanged, so a SetModel call can raise
			// GraphOptionsChanged once per copied property, five times.
			PropertyChanged += (s, e) => GraphOptionsChanged?.Invoke();
		}

		/// <summary>
		/// Raised after any option changed.
		/// </summary>
		public event Action GraphOptionsChanged;

		public override void SetModel(WinGraphOptions model)
		{
			IsNetWonShown = model.IsNetWonShown;
			IsWonWithoutSdShown = model.IsWonWithoutSdShown;
			IsWonAtSdShown = model.IsWonAtSdShown;
			IsAllinEvShown = model.IsAllinEvShown;
			AmountUnits = model.AmountUnits;
		}

		public override WinGraphOptions GetModel(WinGraphOptions model)
		{
			model.IsNetWonShown = IsNetWonShown;
			model.IsWonWithoutSdShown = IsWonWithoutSdShown;
			model.IsWonAtSdShown = IsWonAtSdShown;
			model.IsAllinEvShown = IsAllinEvShown;
			model.AmountUnits = AmountUnits;

			return model;
		}

		/// <summary>
		/// The list is built once in the constructor, so a later change of the main currency shows
		/// up only if this is reassigned. Its setter raises no change notification.
		/// </summary>
		public List<AmountUnits> PossibleAmountUnits
		{
			get;
			set;
		}

		public bool IsTourneyGraphOptions { get; }

		public bool IsNetWonShown
		{
			get { return _isNetWonShown; }
			set
			{
				_isNetWonShown = value;
				RaisePropertyChanged(nameof(IsNetWonShown));
			}
		}

		public bool IsWonWithoutSdShown
		{
			get { return _isWonWithoutSdShown; }
			set
			{
				_isWonWithoutSdShown = value;
				RaisePropertyChanged(nameof(IsWonWithoutSdShown));
			}
		}

		public bool IsWonAtSdShown
		{
			get { return _isWonAtSdShown; }
			set
			{
				_isWonAtSdShown = value;
				RaisePropertyChanged(nameof(IsWonAtSdShown));
			}
		}

		public bool IsAllinEvShown
		{
			get { return _isAllinEvShown; }
			set
			{
				_isAllinEvShown = value;
				RaisePropertyChanged(nameof(IsAllinEvShown));
			}
		}

		public AmountUnits AmountUnits
		{
			get { return _amountUnits; }
			set
			{
				_amountUnits = value;
				RaisePropertyChanged(nameof(AmountUnits));
			}
		}
	}
}
