using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a border: its width, colour and which edges are drawn.
    /// </summary>
    public class BorderOptionsViewModel : ViewModelBase<BorderOptions>, IHasChangedEvent<BorderOptionsViewModel>
    {
        public event Action<BorderOptionsViewModel> Changed;

        private double _edgeValue;
        private ColorPickerViewModel _brush;
        private BorderTypes _borderType;

        public BorderOptionsViewModel(BorderOptions model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public double EdgeValue
        {
            get => _edgeValue;
            set
            {
                _edgeValue = value;
                RaisePropertyChanged(nameof(EdgeValue));
                Changed?.Invoke(this);
            }
        }

        public ColorPickerViewModel Brush
        {
            get => _brush;
            set
            {
                _brush = value;
                RaisePropertyChanged(nameof(Brush));
            }
        }

        /// <summary>
        /// The border colour as a brush string (views bind Border.Value.BorderBrush).
        /// </summary>
        public string BorderBrush => Brush?.SelectedColor;

        public BorderTypes BorderType
        {
            get => _borderType;
            set
            {
                _borderType = value;
                RaisePropertyChanged(nameof(BorderType));
                Changed?.Invoke(this);
            }
        }

        /// <summary>
        /// A null model edits a default border.
        /// </summary>
        public override void SetModel(BorderOptions model)
        {
            model = model ?? new BorderOptions();
            EdgeValue = model.EdgeValue;
            Brush = new ColorPickerViewModel(model.Brush);
            Brush.SelectedColorChanged += color =>
            {
                RaisePropertyChanged(nameof(BorderBrush));
                Changed?.Invoke(this);
            };
            RaisePropertyChanged(nameof(BorderBrush));
            BorderType = model.BorderType;
        }

        public override BorderOptions GetModel(BorderOptions model)
        {
            model = model ?? new BorderOptions();
            model.EdgeValue = EdgeValue;
            model.Brush = Brush.SelectedColor;
            model.BorderType = BorderType;
            return model;
        }
    }
}
