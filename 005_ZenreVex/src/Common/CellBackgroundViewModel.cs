using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a CellBackground: its colour (a brush name or #ARGB string) through a colour picker.
    /// </summary>
    public class CellBackgroundViewModel : ViewModelBase<CellBackground>, IHasChangedEvent<CellBackgroundViewModel>
    {
        private string _background;
        private ColorPickerViewModel _backgroundPicker;

        public event Action<CellBackgroundViewModel> Changed;

        public CellBackgroundViewModel(CellBackground model, bool setModel = true, object parent = null)
            : base(model ?? CellBackground.Default, setModel, parent)
        {
        }

        public string Background
        {
            get => _background;
            set
            {
                if (_background == value)
                    return;

                _background = value;
                RaisePropertyChanged(nameof(Background));
                Changed?.Invoke(this);
            }
        }

        /// <summary>
        /// Built on first read from the current Background; a colour picked in it is written back
        /// to Background.
        /// </summary>
        public ColorPickerViewModel BackgroundPicker
        {
            get
            {
                if (_backgroundPicker == null)
                {
                    _backgroundPicker = new ColorPickerViewModel(Background);
                    _backgroundPicker.SelectedColorChanged += color => Background = color;
                }

                return _backgroundPicker;
            }
        }

        public override void SetModel(CellBackground model)
        {
            Background = (model ?? CellBackground.Default).Background;
        }

        public override CellBackground GetModel(CellBackground model)
        {
            model = model ?? new CellBackground();
            model.Background = Background;
            return model;
        }
    }
}
