using System.Linq;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Preflop tab of the filter editor: the player's starting hands (all of them, or the ticked
    /// hand classes of a 169-cell range).
    /// </summary>
    public class PreflopTabViewModel : FilterTabViewModel<PreflopTabViewModel>
    {
        private bool _isFullPreflopRange;
        private PreflopRangeDialogViewModel _preflopRange;

        public PreflopTabViewModel(Filter model, bool setModel, object parent)
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Every starting hand counts; the range is then ignored.
        /// </summary>
        public bool IsFullPreflopRange
        {
            get { return _isFullPreflopRange; }
            set
            {
                _isFullPreflopRange = value;
                RaisePropertyChanged(nameof(IsFullPreflopRange));
            }
        }

        public PreflopRangeDialogViewModel PreflopRange
        {
            get { return _preflopRange; }
            set
            {
                _preflopRange = value;
                RaisePropertyChanged(nameof(PreflopRange));
            }
        }

        public override void SetModel(Filter model)
        {
            IsFullPreflopRange = model.HandStregth.IsFullPreflopRange;
            PreflopRange = new PreflopRangeDialogViewModel(model.HandStregth.PreflopRange ?? new bool[169], this);
        }

        /// <summary>
        /// A filter that had no range keeps none while no hand class is ticked.
        /// </summary>
        public override Filter GetModel(Filter model)
        {
            model.HandStregth.IsFullPreflopRange = IsFullPreflopRange;
            if (model.HandStregth.PreflopRange != null || PreflopRange.Range.Any(x => x))
                model.HandStregth.PreflopRange = PreflopRange.GetModel(new bool[169]);
            return model;
        }
    }
}
