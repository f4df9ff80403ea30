/*
 * Wraps a color string as the model: SetModel and GetModel go through SelectedColor, whose setter
 * notifies SelectedColorChanged on real changes and PropertyChanged always.
 */
using Common;
using System;

namespace ZenreVex.Common
{
    public class ColorDialogViewModel : ViewModelBase<string>
    {
        public event EventHandler<SingleValueEventArgs<string>> SelectedColorChanged;

        private string _selectedColor;

        public ColorDialogViewModel(string model) : base(model, true, null)
        {
            // An empty handler lets the setter invoke the event without a null check.
            this.SelectedColorChanged = (_, __) => { };
        }

        public override void SetModel(string model)
            => this.SelectedColor = model;

        /// <summary>
        /// The parameter is ignored; the current SelectedColor is returned.
        /// </summary>
        public override string GetModel(string model)
            => this.SelectedColor;

        public string SelectedColor
        {
            get => _selectedColor;
            set
            {
                // Strings compare by value, so assigning the same color skips
                // SelectedColorChanged.
                bool changed = _selectedColor != value;
                _selectedColor = value;

                if (changed)
                    this.SelectedColorChanged(this, new SingleValueEventArgs<string>(value));

                RaisePropertyChanged(nameof(this.SelectedColor));
            }
        }


    }
}
