/*
 * Wraps a FontOptions model for editing its size, colour, bold and underline values. SetModel
 * copies the model's values in, and GetModel writes them back onto a given model instance. Each
 * setter raises PropertyChanged, and the view model listens to its own PropertyChanged to re-raise
 * every change as Changed, carrying itself. A ColorPickerViewModel seeded from the model's
 * Foreground pushes picked colours through the Foreground setter, so colour picks also raise
 * Changed. The offered font sizes live in one static list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
    public class FontOptionsViewModel : ViewModelBase<FontOptions>, IHasChangedEvent<FontOptionsViewModel>
    {
        /// <summary>
        /// Filled once by the static constructor and returned as-is by AvailableFontSizes, so a
        /// change made through that property is seen by every instance.
        /// </summary>
        private static readonly List<double> availableFontSizes;

        private double fontSize;

        private string foreground;

        private bool isBold;

        private bool isUnderlined;

        private ColorPickerViewModel foregroundPicker;
        
        public event Action<FontOptionsViewModel> Changed;

        public List<double> AvailableFontSizes
        {
            get { return availableFontSizes; }
        }

        public double FontSize
        {
            get { return this.fontSize; }
            set
            {
                this.fontSize = value;
                this.RaisePropertyChanged("FontSize");
            }
        }

        public string Foreground
        {
            get { return this.foreground; }
            set
            {
                this.foreground = value;
                this.RaisePropertyChanged("Foreground");
            }
        }

        public bool IsBold
        {
            get { return this.isBold; }
            set
            {
                this.isBold = value;
                this.RaisePropertyChanged("IsBold");
            }
        }

        public bool IsUnderlined
        {
            get { return this.isUnderlined; }
            set
            {
                this.isUnderlined = value;
                this.RaisePropertyChanged("IsUnderlined");
            }
        }

        public ColorPickerViewModel ForegroundPicker
        {
            get
            {
                // Lazily rebuilds the picker when the field is null, for example after the setter
                // stored null.
                if (this.foregroundPicker == null)
                {
                    this.InitForegroundPicker();
                }

                return this.foregroundPicker;
            }
            set
            {
                // The value is stored as given. Only pickers made by InitForegroundPicker are
                // linked to Foreground.
                this.foregroundPicker = value;
                this.RaisePropertyChanged("ForegroundPicker");
            }
        }

        static FontOptionsViewModel()
        {
            // Sizes rise by 1 from 7 to 16, then by 2 up to 26, then jump to 30.
            availableFontSizes =
                new List<double>
                    {7.0d, 8.0d, 9.0d, 10.0d, 11.0d, 12.0d, 13.0d, 14.0d, 15.0d, 16.0d, 18.0d, 20.0d, 22.0d, 24.0d, 26.0d, 30.0d};
        }

        /// <summary>
        /// Every edit of a value raises Changed; the colour picker starts at the model's colour.
        /// </summary>
        public FontOptionsViewModel(FontOptions model)
            : base(model)
        {
            // Seeds the picker from the model passed to the base constructor, not from the
            // Foreground property.
            InitForegroundPicker();
            // Subscribed only after the base constructor and picker setup have run, so property
            // changes made before this line never reach Changed.
            PropertyChanged += model_PropertyChanged;
        }

        public override void SetModel(FontOptions model)
        {
            if (model == null)
            {
                // Unlike GetModel, which has no null check and would throw NullReferenceException
                // on null.
                throw new ArgumentNullException("model");
            }

            this.FontSize = model.FontSize;
            this.Foreground = model.Foreground;
            this.IsBold = model.IsBold;
            this.IsUnderlined = model.IsUnderlined;
        }

        public override FontOptions GetModel(FontOptions model)
        {
            // Writes into the caller's instance and returns that same object rather than a copy.
            model.FontSize = this.FontSize;
            model.Foreground = this.Foreground;
            model.IsBold = this.IsBold;
            model.IsUnderlined = this.IsUnderlined;

            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Fires for every property, whatever name the event args carry, including a
            // ForegroundPicker assignment.
            if (this.Changed != null)
            {
                this.Changed(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitForegroundPicker()
        {
            this.foregroundPicker = new ColorPickerViewModel(this.Model.Foreground);

            this.foregroundPicker.SelectedColorChanged += this.ForegroundPicker_SelectedColorChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ForegroundPicker_SelectedColorChanged(string color)
        {
            // Routed through the setter so a picked colour raises PropertyChanged and therefore
            // Changed.
            this.Foreground = color;
        }
    }
}
