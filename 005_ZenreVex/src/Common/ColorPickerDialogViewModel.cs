/*
 * Backs the colour picker dialog with three sources of colour: a palette of named WPF colours, the
 * recently used colours read from ConfigColorPicker, and a free colour canvas. A choice made
 * through SelectColorCommand or the canvas is stored in SelectedColor, which raises
 * SelectedColorChanged and then PropertyChanged. Calling OnClose adds a non-null choice to the
 * recent list, saves the config, and then raises Closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;

namespace ZenreVex.Common
{
    public class ColorPickerDialogViewModel : ObservableObject
    {
        public delegate void OnSelectedColorChanged(string newColor);
        public event OnSelectedColorChanged SelectedColorChanged = delegate { };

        public event Action<ColorPickerDialogViewModel> Closing = delegate { };

        private string lastSelectedColor;
        private ObservableCollection<string> _lastColors;
        private string _selectedColor;
        private RelayCommand<string> _selectColorCommand;

        /// <summary>
        /// The palette offered: the named WPF colours, from the last chosen ones kept in
        /// ConfigColorPicker.
        /// </summary>
        public ColorPickerDialogViewModel()
        {
            // Reflection over the static properties of Colors yields names such as "Red", so the
            // palette holds colour names rather than colour values.
            AvailableColors = typeof(System.Windows.Media.Colors).GetProperties().Select(x => x.Name).ToList();
            LastColors = new ObservableCollection<string>(ConfigColorPicker.I.LastSelectedColors);
            CreateCommands();
            CreateColorCanvas();
        }

        public List<string> AvailableColors { get; set; }
        public ColorCanvas ColorCanvas { get; set; }
        public ObservableCollection<string> LastColors
        {
            get => _lastColors;
            set
            {
                _lastColors = value;
                RaisePropertyChanged(nameof(LastColors));
            }
        }

        public string SelectedColor
        {
            get => _selectedColor;
            set
            {
                _selectedColor = value;
                // There is no equality check, so assigning the same colour again raises both
                // events again. SelectedColorChanged fires before PropertyChanged, and
                // ColorPickerViewModel depends on that order.
                if (SelectedColorChanged != null)
                    SelectedColorChanged(value);
                RaisePropertyChanged(nameof(SelectedColor));
            }
        }

        private void CreateCommands()
        {
            SelectColorCommand = new RelayCommand<string>(color => SelectedColor = color);
        }

        public RelayCommand<string> SelectColorCommand
        {
            get => _selectColorCommand;
            set => _selectColorCommand = value;
        }

        public void OnClose()
        {
            // A null choice is neither stored nor saved, but Closing is still raised below.
            if (SelectedColor != null)
            {
                ConfigColorPicker.I.AddToLastSelection(SelectedColor);
                ConfigColorPicker.I.Save();
                lastSelectedColor = SelectedColor;
            }
            Closing?.Invoke(this);
        }

        private void CreateColorCanvas()
        {
            ColorCanvas = new ColorCanvas();
            ColorCanvas.SelectingColorCompleted += () =>
            {
                // Comparing the string forms skips a redundant assignment, so finishing on the
                // colour that is already selected raises no change events.
                if (SelectedColor != ColorCanvas.SelectedColor.ToString())
                    SelectedColor = ColorCanvas.SelectedColor.ToString();
            };
        }
    }
}
