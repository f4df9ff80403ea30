/*
 * Edits one ColorMarker: SetModel copies the model's colour, description and IsReg flag into
 * bindable properties, and GetModel writes them back onto a given model instance. The colour is
 * held as a ColorPickerViewModel built from the model's colour, so edits go through the picker and
 * are read back from its SelectedColor.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    public class ColorMarkerViewModel : ViewModelBase<ColorMarker>
    {
        private ColorPickerViewModel color;

        private string description;

        private bool isReg;

        public ColorMarkerViewModel(ColorMarker model, bool setModel = true, object parent = null) : base(model, setModel, parent) { }

        public override void SetModel(ColorMarker model)
        {
            Color = new ColorPickerViewModel(model.Color);
            Description = model.Description;
            IsReg = model.IsReg;
        }

        /// <summary>
        /// Changes and returns the model that is passed in rather than creating a new one, so the
        /// caller's instance carries the edits.
        /// </summary>
        public override ColorMarker GetModel (ColorMarker model)
        {
            model.Color = Color.SelectedColor;
            model.Description = Description;
            model.IsReg = IsReg;

            return model;
        }

        public ColorPickerViewModel Color
        {
            get { return color; }
            set { color = value; RaisePropertyChanged(nameof(Color)); }
        }

        public string Description
        {
            get { return description; }
            set { description = value; RaisePropertyChanged(nameof(Description)); }
        }

        public bool IsReg
        {
            get { return this.isReg; }
            set
            {
                this.isReg = value; 
                RaisePropertyChanged(nameof(IsReg));
            }
        }

    }
}
