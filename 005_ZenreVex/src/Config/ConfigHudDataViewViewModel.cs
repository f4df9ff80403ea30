/*
 * Provides a bindable editing layer over ConfigHudDataView. SetModel pushes model fields into
 * properties whose setters raise change notifications, and GetModel copies the same fields back
 * into a supplied model and returns it. Each property stores its value in a private field before
 * announcing the change by name.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Config
{
	public class ConfigHudDataViewViewModel : ConfigViewModelBase<ConfigHudDataView>
	{
		private bool _showOpportunities;
		private int _verticalOffsetBetweenStats;
		private int _horizontalOffsetBetweenStats;
		/// <summary>
		/// Holds a count threshold; the model stores it as a required protobuf member, so zero is
		/// written rather than left out.
		/// </summary>
		private int _minOppsToShowAutoVsHero;
		private int _minOppsToSubstituteByAutoVsHero;
		private bool showAutoVsHero;
        /// <summary>
        /// With no access modifier this field is private by default, like the fields around it.
        /// </summary>
        bool _addLeadingZeroToSingleDigitStats;

        /// <summary>
        /// Forwards model, setModel and parent to ConfigViewModelBase unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigHudDataViewViewModel(ConfigHudDataView model, bool setModel = true, object parent = null)
			: base(model, setModel, parent)
		{

		}

		/// <summary>
		/// Goes through the setters, so each of the five copied values raises its own notification;
		/// the assignment order here sets the order of those notifications.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(ConfigHudDataView model)
		{
			MinOppsToShowAutoVsHero = model.MinOppsToShowAutoVsHero;
			MinOppsToSubstituteByAutoVsHero = model.MinOppsToSubstituteByAutoVsHero;
			ShowAutoVsHero = model.ShowAutoVsHero;
			AddLeadingZeroToSingleDigitStats = model.AddLeadingZeroToSingleDigitStats;
			ShowOpportunities = model.ShowOpportunities;
		}

		/// <summary>
		/// Writes the same five fields back onto the given instance and returns it, so the argument
		/// itself is changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ConfigHudDataView GetModel(ConfigHudDataView model)
		{
			model.MinOppsToShowAutoVsHero = MinOppsToShowAutoVsHero;
			model.MinOppsToSubstituteByAutoVsHero = MinOppsToSubstituteByAutoVsHero;
			model.ShowAutoVsHero = ShowAutoVsHero;
			model.AddLeadingZeroToSingleDigitStats = AddLeadingZeroToSingleDigitStats;
			model.ShowOpportunities = ShowOpportunities;

			return model;
		}

		public bool ShowOpportunities
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _showOpportunities; }
			// Stores first, then notifies, with no check for an unchanged value; the properties
			// below repeat this pattern.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_showOpportunities = value;
				RaisePropertyChanged(nameof(ShowOpportunities));
			}
		}

		public int VerticalOffsetBetweenStats
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _verticalOffsetBetweenStats; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_verticalOffsetBetweenStats = value;
				RaisePropertyChanged(nameof(VerticalOffsetBetweenStats));
			}
		}

		public int HorizontalOffsetBetweenStats
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _horizontalOffsetBetweenStats; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_horizontalOffsetBetweenStats = value;
				RaisePropertyChanged(nameof(HorizontalOffsetBetweenStats));
			}
		}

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

		/// <summary>
		/// Backed by showAutoVsHero, which lacks the underscore prefix the other fields use.
		/// </summary>
		public bool ShowAutoVsHero
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return showAutoVsHero; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				showAutoVsHero = value;
				RaisePropertyChanged(nameof(ShowAutoVsHero));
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
