using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// One colour band of a diagram or stat: the value range and the colour used for it.
    /// </summary>
    public class ColorRangeViewModel : ViewModelBase<ColorRange>
    {
        private RangeViewModel _range;
        private ColorPickerViewModel _colorPicker;

        public ColorRangeViewModel(ColorRange model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public RangeViewModel Range
        {
            get => _range;
            set
            {
                _range = value;
                RaisePropertyChanged(nameof(Range));
            }
        }

        public ColorPickerViewModel ColorPicker
        {
            get => _colorPicker;
            set
            {
                _colorPicker = value;
                RaisePropertyChanged(nameof(ColorPicker));
            }
        }

        public override void SetModel(ColorRange model)
        {
            Range = new RangeViewModel(model.Range);
            ColorPicker = new ColorPickerViewModel(model.Color);
        }

        public override ColorRange GetModel(ColorRange model)
        {
            model.Range = Range.GetModel(model.Range);
            model.Color = ColorPicker.SelectedColor;
            return model;
        }
    }
}
