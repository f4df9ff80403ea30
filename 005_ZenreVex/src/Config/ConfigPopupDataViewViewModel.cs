/*
 * Provides a bindable view model over ConfigPopupDataView, with one notifying property for each
 * model field. SetModel copies the four model values in through the setters, and GetModel copies
 * them back onto a given model and returns that instance.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Config
{
	public class ConfigPopupDataViewViewModel : ConfigViewModelBase<ConfigPopupDataView>
	{
		private bool _showAutoVsHero;
		private int _minOppsToShowAutoVsHero;
		private int _minOppsToSubstituteByAutoVsHero;
		private bool _addLeadingZeroToSingleDigitStats;

		/// <summary>
		/// Passes the arguments to ConfigViewModelBase unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigPopupDataViewViewModel(ConfigPopupDataView model, bool setModel = true, object parent = null)
			: base(model, setModel, parent)
		{

		}

		/// <summary>
		/// Because the values are assigned through the setters, each one raises a property-changed
		/// notification, in the order listed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(ConfigPopupDataView model)
		{
			ShowAutoVsHero = model.ShowAutoVsHero;
			MinOppsToShowAutoVsHero = model.MinOppsToShowAutoVsHero;
			MinOppsToSubstituteByAutoVsHero = model.MinOppsToSubstituteByAutoVsHero;
			AddLeadingZeroToSingleDigitStats = model.AddLeadingZeroToSingleDigitStats;
		}

		/// <summary>
		/// Overwrites the argument in place instead of creating a new model; the returned reference
		/// is the same object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ConfigPopupDataView GetModel(ConfigPopupDataView model)
		{
			model.ShowAutoVsHero = ShowAutoVsHero;
			model.MinOppsToShowAutoVsHero = MinOppsToShowAutoVsHero;
			model.MinOppsToSubstituteByAutoVsHero = MinOppsToSubstituteByAutoVsHero;
			model.AddLeadingZeroToSingleDigitStats = AddLeadingZeroToSingleDigitStats;

			return model;
		}

		public bool ShowAutoVsHero
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _showAutoVsHero; }
			// Stores then notifies with no equality check, so repeating a value still raises
			// PropertyChanged; the three setters below work the same way.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_showAutoVsHero = value;
				RaisePropertyChanged(nameof(ShowAutoVsHero));
			}
		}

		/// <summary>
		/// This count threshold maps one to one to the model field of the same name.
		/// </summary>
		public int MinOppsToShowAutoVsHero
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _minOppsToShowAutoVsHero; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_minOppsToShowAutoVsHero = value;
				RaisePropertyChanged(nameof(MinOppsToShowAutoVsHero));
			}
		}


		public int MinOppsToSubstituteByAutoVsHero
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _minOppsToSubstituteByAutoVsHero; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_minOppsToSubstituteByAutoVsHero = value;
				RaisePropertyChanged(nameof(MinOppsToSubstituteByAutoVsHero));
			}
		}

		public bool AddLeadingZeroToSingleDigitStats
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _addLeadingZeroToSingleDigitStats; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_addLeadingZeroToSingleDigitStats = value;
				RaisePropertyChanged(nameof(AddLeadingZeroToSingleDigitStats));
			}
		}
	}
}
