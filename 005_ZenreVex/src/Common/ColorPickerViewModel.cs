/*
 * Wraps a ColorPickerDialogViewModel for an expandable picker, copying the dialog's chosen colour
 * into its own SelectedColor and re-raising the dialog's events. Collapsing the picker through
 * IsExpanded or CloseCommand calls the dialog's OnClose, which saves the choice and leads to this
 * object's Closing event. Colours flow only from the dialog to this object; setting SelectedColor
 * here does not reach the dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
	public partial class ColorPickerViewModel : ObservableObject
	{
		public event ColorPickerDialogViewModel.OnSelectedColorChanged SelectedColorChanged = delegate { };

		public event Action<ColorPickerViewModel> Closing = delegate { };

		private bool _isExpanded;
		private ColorPickerDialogViewModel _colorPickerDialog;
		private string _selectedColor;
		private ICommand _closeCommand;

		private ColorPickerViewModel()
		{
			ColorPickerDialog = new ColorPickerDialogViewModel();
			ColorPickerDialog.SelectedColorChanged += OnSelectedColorChanged;
			ColorPickerDialog.Closing += ColorPickerDialogOnClosing;
			ColorPickerDialog.PropertyChanged += ColorPickerDialog_OnPropertyChanged;
			CloseCommand = new RelayCommand(Close);
		}

		public ColorPickerViewModel(string selectedColor) : this()
		{
			// The handlers are already wired, so the starting colour, "Gray" for null, empty or
			// whitespace input, also reaches this SelectedColor.
			ColorPickerDialog.SelectedColor = string.IsNullOrWhiteSpace(selectedColor) ? "Gray" : selectedColor;
		}

		public bool IsExpanded
		{
			get => _isExpanded;
			set
			{
				// Only a change from true to false closes the dialog; setting false while already
				// collapsed saves nothing and raises no Closing.
				if (!value && _isExpanded)
				{
					ColorPickerDialog.OnClose();
				}
				_isExpanded = value;

				RaisePropertyChanged(nameof(IsExpanded));
			}
		}

		public ColorPickerDialogViewModel ColorPickerDialog
		{
			get => _colorPickerDialog;
			set
			{
				_colorPickerDialog = value;
				RaisePropertyChanged(nameof(ColorPickerDialog));
			}
		}

		public string SelectedColor
		{
			get => _selectedColor;
			set
			{
				_selectedColor = value;
				RaisePropertyChanged(nameof(SelectedColor));
			}
		}

		public ICommand CloseCommand
		{
			get => _closeCommand;
			set => _closeCommand = value;
		}

		private void Close()
		{
			IsExpanded = false;
		}

		private void ColorPickerDialogOnClosing(ColorPickerDialogViewModel obj)
		{
			Closing?.Invoke(this);
		}

		private void ColorPickerDialog_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The name also matches the dialog's SelectedColor property. Because the dialog raises
			// SelectedColorChanged first, this object's SelectedColor already holds the new value
			// at this point.
			if (e.PropertyName == nameof(SelectedColor))
				SelectedColorChanged?.Invoke(SelectedColor);
		}

		private void OnSelectedColorChanged(string newcolor)
		{
			SelectedColor = newcolor;
		}
	}
}
