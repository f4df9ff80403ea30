/*
 * Edits a background color string held in Background, with LastSelectedColors as a recent-color
 * list and ColorPicker as the editor for the current color. UpdateLastSelectedColors mirrors new
 * picks into ConfigPopupHudEditor's LastSelectedBackgrounds and saves that config.
 * LastSelectedColors and ColorPicker must be assigned before SetModel runs.
 */
using System.Collections.ObjectModel;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public class CustomBackgroundViewModel : ViewModelBase<string>
    {
        /// <summary>
        /// A color already among the recent ones only becomes Background; any other color is also
        /// pushed into the picker.
        /// </summary>
        public override void SetModel(string model)
        {
            Background = model;

            if (LastSelectedColors.Contains(model))
                return;

            ColorPicker.SelectedColor = model;
        }

        public override string GetModel(string model)
        {
            return Background;
        }

        string background;
        public string Background
        {
            get { return background; }
            set
            {
                background = value;
                RaisePropertyChanged(nameof(Background));
            }
        }

        ObservableCollection<string> lastSelectedColors;
        public ObservableCollection<string> LastSelectedColors
        {
            get { return lastSelectedColors; }
            set
            {
                lastSelectedColors = value;
                RaisePropertyChanged(nameof(LastSelectedColors));
            }
        }

        ColorPickerViewModel colorPicker;
        public ColorPickerViewModel ColorPicker
        {
            get { return colorPicker; }
            set
            {
                colorPicker = value;
                RaisePropertyChanged(nameof(ColorPicker));
            }
        }

        void AddToLastSelectedColors(string selectedColor)
        {
            LastSelectedColors.Add(selectedColor);
        }

        void ChangeBackgroundColor(string selectedColor)
        {
            Background = selectedColor;
        }

        void UpdateLastSelectedColors(ColorPickerViewModel colorPicker)
        {
            var color = colorPicker.SelectedColor;

            if (LastSelectedColors.Contains(color))
                return;

            // Index 0 is never displaced, so Count must be at least 1. New colors enter at index 1
            // here but at index 0 of the config list. Beyond six entries, for example on a seventh
            // color, the last entry leaves both lists.
            LastSelectedColors.Insert(1, color);
            ConfigPopupHudEditor.I.LastSelectedBackgrounds.Insert(0, color);
            if (LastSelectedColors.Count > 6)
            {
                LastSelectedColors.RemoveAt(LastSelectedColors.Count - 1);
                ConfigPopupHudEditor.I.LastSelectedBackgrounds.RemoveLast();
            }

            ConfigPopupHudEditor.I.Save();
        }
    }
}
