using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Editor of a Range. DefaultValue is the range that counts as "not set" (0 to infinity when
    /// none is given). Every edit of an end is reported to the observer, if there is one.
    /// </summary>
    public class RangeViewModel : ViewModelBase<Range>
    {
        private readonly IRangeChangedObserver observer;
        private bool isSettingModel;
        private double left;
        private double right;
        private bool isRightInfinityPossible = true;

        public RangeViewModel(Range model, Range defaultRange = null, IRangeChangedObserver observer = null, object parent = null)
            : base(model, false, parent)
        {
            this.observer = observer;
            DefaultValue = defaultRange ?? Range.ZeroToInf;
            SetModel(model);
        }

        public RangeViewModel(Range model, IRangeChangedObserver observer)
            : this(model, null, observer, null)
        {
        }

        public RangeViewModel(Range model, IRangeChangedObserver observer, object parent)
            : this(model, null, observer, parent)
        {
        }

        public Range DefaultValue { get; }

        public double Left
        {
            get => left;
            set
            {
                left = value;
                RaisePropertyChanged(nameof(Left));
                OnRangeChanged();
            }
        }

        public double Right
        {
            get => right;
            set
            {
                right = value;
                RaisePropertyChanged(nameof(Right));
                OnRangeChanged();
            }
        }

        /// <summary>
        /// False for ranges whose right end must be a number (such as player counts).
        /// </summary>
        public bool IsRightInfinityPossible
        {
            get => isRightInfinityPossible;
            set
            {
                isRightInfinityPossible = value;
                RaisePropertyChanged(nameof(IsRightInfinityPossible));
            }
        }

        public RangeViewModel DisableRightInfinity()
        {
            IsRightInfinityPossible = false;
            return this;
        }

        /// <summary>
        /// A null model gives the default range.
        /// </summary>
        public override void SetModel(Range model)
        {
            isSettingModel = true;
            var range = model ?? DefaultValue;
            Left = range.Left;
            Right = range.Right;
            isSettingModel = false;
        }

        /// <summary>
        /// A new range with the edited ends and the given model's name and span.
        /// </summary>
        public override Range GetModel(Range model)
        {
            return new Range(Left, Right)
            {
                Name = model?.Name,
                FromVal = model?.FromVal ?? 0,
                ToVal = model?.ToVal ?? 0
            };
        }

        private void OnRangeChanged()
        {
            if (!isSettingModel)
                observer?.OnRangeChanged(GetModel());
        }
    }
}
