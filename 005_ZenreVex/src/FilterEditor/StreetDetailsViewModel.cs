/*
 * Wraps a StreetDetails model so a street's initial player-count and pot ranges can be edited. It
 * also tracks whether both ranges still equal those of a newly constructed StreetDetails. SetModel
 * builds the two RangeViewModels and subscribes to their changes, so each edit reruns
 * UpdateIsDefault. That method updates IsDefault, which fires IsDefaultChanged only on a real
 * flip. SetModel must run before UpdateIsDefault or GetModel, because both read the range view
 * models it creates.
 */
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;

namespace ZenreVex.FilterEditor
{
    public class StreetDetailsViewModel : global::Common.ViewModelBase<StreetDetails>
    {
        public event Action IsDefaultChanged;


        /// <summary>
        /// IsDefault is worked out from the loaded ranges.
        /// </summary>
        public StreetDetailsViewModel(StreetDetails model, Streets street, bool setModel)
            : base(model, false)
        {
            Street = street;
            // The empty handler keeps IsDefaultChanged non-null, so the IsDefault setter can
            // invoke it without a null check.
            IsDefaultChanged += delegate { };
            // When setModel is false, the range properties stay unassigned until SetModel is
            // called separately.
            if (setModel)
            {
                SetModel(model);
                UpdateIsDefault();
            }
        }

        public override void SetModel(StreetDetails model)
        {
            // Player counts are bounded to 2 through 10 and cannot extend to infinity. The pot
            // range spans zero to infinity.
            InitialPlayersCountRange = new RangeViewModel(model.InitialPlayersCountRange, new Range(2, 10));
            InitialPlayersCountRange.IsRightInfinityPossible = false;
            InitialPotRange = new RangeViewModel(model.InitialPotRange, Range.ZeroToInf);

            // Any property change on either range, not only value edits, recomputes IsDefault.
            InitialPlayersCountRange.PropertyChanged += (a, c) => UpdateIsDefault();
            InitialPotRange.PropertyChanged += (a, c) => UpdateIsDefault();
        }

        /// <summary>
        /// Fills and returns the caller's own model instance rather than creating a new one.
        /// </summary>
        public override StreetDetails GetModel(StreetDetails model)
        {
            model.InitialPlayersCountRange = InitialPlayersCountRange.GetModel();
            model.InitialPotRange = InitialPotRange.GetModel();

            return model;
        }

        public Streets Street { get; set; }

        private RangeViewModel initialPlayersCountRange;

        public RangeViewModel InitialPlayersCountRange
        {
            get { return initialPlayersCountRange; }

            set
            {
                initialPlayersCountRange = value;
                RaisePropertyChanged(nameof(InitialPlayersCountRange));
            }
        }

        private RangeViewModel initialPotRange;

        public RangeViewModel InitialPotRange
        {
            get { return initialPotRange; }

            set
            {
                initialPotRange = value;
                RaisePropertyChanged(nameof(InitialPotRange));
            }
        }

        private bool isDefault;

        public bool IsDefault
        {
            get { return isDefault; }

            set
            {
                // The comparison is taken before the assignment. PropertyChanged is raised on
                // every set, but IsDefaultChanged only when the value actually differs.
                bool changed = isDefault != value;
                isDefault = value;
                if (changed)
                {
                    IsDefaultChanged();
                }
                RaisePropertyChanged(nameof(IsDefault));
            }
        }

        public void UpdateIsDefault()
        {
            bool isDefaultNew;

            // Fresh StreetDetails instances supply the defaults, so "default" means whatever its
            // constructor sets. Both ranges must match by Equals for the result to be true.
            if (InitialPotRange.GetModel().Equals(new StreetDetails().InitialPotRange)
                && InitialPlayersCountRange.GetModel().Equals(new StreetDetails().InitialPlayersCountRange))
            {
                isDefaultNew = true;
            }
            else
            {
                isDefaultNew = false;
            }

            // Skipping the setter when nothing changed avoids raising PropertyChanged for an
            // unchanged result.
            if (isDefaultNew != IsDefault)
            {
                IsDefault = isDefaultNew;
            }
        }
    }
}
