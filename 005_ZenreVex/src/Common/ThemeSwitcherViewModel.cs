using Common;
using System.Collections.Generic;

namespace ZenreVex.Common
{
	public class ThemeSwitcherViewModel : ObservableObject
	{
		private List<string> _availablePrimaryColors;
		private List<string> _availableAccentColors;

		private string _selectedPrimaryColor;
		private string _selectedAccentColor;

		private bool _isLight;
		private bool _isDark;

		// This color collection is used to display the available colors in the Theme picker
		public List<string> AvailablePrimaryColors
		{
			get
			{
				return _availablePrimaryColors;
			}
			set
			{
				_availablePrimaryColors = value;
			}
		}

		// same for Accent, kept as a separate list so that it can offer a different set of colors
		public List<string> AvailableAccentColors
		{
			get
			{
				return _availableAccentColors;
			}
			set
			{
				_availableAccentColors = value;
			}
		}

		// the property used to store and retrieve the user selected base color
		public string SelectedPrimaryColor
		{
			get { return _selectedPrimaryColor; }
			set
			{
				_selectedPrimaryColor = value;
				// The theme is reapplied on every set, even with an unchanged value, using a new
				// helper each time.
				new ThemeSwitchHelper().SwitchPrimary(value);
				RaisePropertyChanged("SelectedPrimaryColor");
			}
		}

		// property for the user selected accent color
		public string SelectedAccentColor
		{
			get { return _selectedAccentColor; }
			set
			{
				_selectedAccentColor = value;
				new ThemeSwitchHelper().SwitchAccent(value);
				RaisePropertyChanged("SelectedAccentColor");
			}
		}

		public bool IsLight
		{
			get { return _isLight; }
			set
			{
				_isLight = value;
				// Only true switches the theme and false does nothing. IsDark is not cleared here,
				// so both flags can be true together.
				if (value) new ThemeSwitchHelper().SwitchWorkflowTheme(true);
				RaisePropertyChanged("IsLight");
			}
		}

		public bool IsDark
		{
			get { return _isDark; }
			set
			{
				_isDark = value;
				if (value) new ThemeSwitchHelper().SwitchWorkflowTheme(false);
				RaisePropertyChanged("IsDark");
			}
		}
	}
}
