using System;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Editor of a preflop range of 169 cells (one per starting hand class); a ticked cell means
    /// the hand class is in the range.
    /// </summary>
    public class PreflopRangeDialogViewModel : ViewModelBase<bool[]>
    {
        private bool[] _range;

        public PreflopRangeDialogViewModel(bool[] range, object parent) : base(range, true, parent)
        {
        }

        public bool[] Range
        {
            get => _range;
            set
            {
                _range = value;
                RaisePropertyChanged(nameof(Range));
            }
        }

        public override void SetModel(bool[] model)
        {
            Range = (bool[])model.Clone();
        }

        /// <summary>
        /// Copies the edited cells into the given array and returns it.
        /// </summary>
        public override bool[] GetModel(bool[] model)
        {
            Array.Copy(Range, model, Math.Min(Range.Length, model.Length));
            return model;
        }
    }
}
