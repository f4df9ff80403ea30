/*
 * Keeps an editable copy of a ConfigDataViewGeneral settings object for a bound view. SetModel
 * copies model values into properties that send change notifications, the UI edits those
 * properties, and GetModel writes them back into a model instance. Each property setter stores its
 * value and then raises a change notification. The foreground colour travels through a
 * ColorPickerViewModel wrapper in both directions.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Common;

namespace ZenreVex.Config
{
	public class ConfigDataViewGeneralViewModel : ConfigViewModelBase<ConfigDataViewGeneral>
	{
		private double _maxValueToDisplayOneDecimal;
		private bool _displayDecimalOnlyForNonStandartStats;
		private bool _display99InsteadOf100;
		private double _oppsFontSize;
		/// <summary>
		/// Wraps the colour instead of holding it directly: SetModel builds a new wrapper from the
		/// model's value, and GetModel reads SelectedColor back out of it.
		/// </summary>
		private ColorPickerViewModel _oppsForegroundBrush;
		private int _maxOppsToShowOpps;
		private double _statOpacityInCaseOfSmallSample;
		private int _maxOppsToEnableStatOpacity;
		private bool _isOpportunitiesInScopes;

		/// <summary>
		/// Passes all three arguments unchanged to ConfigViewModelBase; this class does no work of
		/// its own at construction.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigDataViewGeneralViewModel(ConfigDataViewGeneral model, bool setModel = true, object parent = null)
			: base(model, setModel, parent)
		{
		}

		/// <summary>
		/// Assigns through the public setters rather than the fields, so each copied value raises
		/// its own property-changed notification in the order listed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(ConfigDataViewGeneral model)
		{
			MaxValueToDisplayOneDecimal = model.MaxValueToDisplayOneDecimal;
			Display99InsteadOf100 = model.Display99InsteadOf100;
			OppsFontSize = model.OppsFontSize;
			// A new picker is created on every call, and the setter announces the replacement; any
			// code that still holds the earlier picker keeps the old instance.
			OppsForegroundBrush = new ColorPickerViewModel(model.OppsForegroundBrush);
			MaxOppsToShowOpps = model.MaxOppsToShowOpps;
			StatOpacityInCaseOfSmallSample = model.StatOpacityInCaseOfSmallSample;
			MaxOppsToEnableStatOpacity = model.MaxOppsToEnableStatOpacity;
			IsOpportunitiesInScopes = model.IsOpportunitiesInScopes;
		}

		/// <summary>
		/// Changes the model passed in and returns that same instance, so the caller's object is
		/// overwritten rather than copied.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ConfigDataViewGeneral GetModel(ConfigDataViewGeneral model)
		{
			model.MaxValueToDisplayOneDecimal = MaxValueToDisplayOneDecimal;
			model.Display99InsteadOf100 = Display99InsteadOf100;
			model.OppsFontSize = OppsFontSize;
			// OppsForegroundBrush must have been set first, by SetModel or directly; if it is
			// null, this line throws NullReferenceException.
			model.OppsForegroundBrush = OppsForegroundBrush.SelectedColor;
			model.MaxOppsToShowOpps = MaxOppsToShowOpps;
			model.StatOpacityInCaseOfSmallSample = StatOpacityInCaseOfSmallSample;
			model.MaxOppsToEnableStatOpacity = MaxOppsToEnableStatOpacity;
			model.IsOpportunitiesInScopes = IsOpportunitiesInScopes;

			return model;
		}

		public double MaxValueToDisplayOneDecimal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _maxValueToDisplayOneDecimal; }
			// Every setter in this class follows the same pattern: store the value, then notify by
			// nameof. There is no equality check, so assigning an unchanged value still raises
			// PropertyChanged.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_maxValueToDisplayOneDecimal = value;
				RaisePropertyChanged(nameof(MaxValueToDisplayOneDecimal));
			}
		}

		public bool DisplayDecimalOnlyForNonStandartStats
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _displayDecimalOnlyForNonStandartStats; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_displayDecimalOnlyForNonStandartStats = value;
				RaisePropertyChanged(nameof(DisplayDecimalOnlyForNonStandartStats));
			}
		}

		public bool Display99InsteadOf100
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _display99InsteadOf100; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_display99InsteadOf100 = value;
				RaisePropertyChanged(nameof(Display99InsteadOf100));
			}
		}

		public double OppsFontSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _oppsFontSize; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_oppsFontSize = value;
				RaisePropertyChanged(nameof(OppsFontSize));
			}
		}

		public ColorPickerViewModel OppsForegroundBrush
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _oppsForegroundBrush; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_oppsForegroundBrush = value;
				RaisePropertyChanged(nameof(OppsForegroundBrush));
			}
		}

		public int MaxOppsToShowOpps
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _maxOppsToShowOpps; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_maxOppsToShowOpps = value;
				RaisePropertyChanged(nameof(MaxOppsToShowOpps));
			}
		}

		public double StatOpacityInCaseOfSmallSample
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _statOpacityInCaseOfSmallSample; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_statOpacityInCaseOfSmallSample = value;
				RaisePropertyChanged(nameof(StatOpacityInCaseOfSmallSample));
			}
		}

		public int MaxOppsToEnableStatOpacity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _maxOppsToEnableStatOpacity; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_maxOppsToEnableStatOpacity = value;
				RaisePropertyChanged(nameof(MaxOppsToEnableStatOpacity));
			}
		}

		public bool IsOpportunitiesInScopes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isOpportunitiesInScopes; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isOpportunitiesInScopes = value;
				RaisePropertyChanged(nameof(IsOpportunitiesInScopes));
			}
		}
	}
}
