using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// One editable bet sizing: the action and stage it describes, its amount range and what the
    /// amount is measured against.
    /// </summary>
    public class BetSizingOptionViewModel : ViewModelBase<BetSizingOption>
    {
        private string _description;
        private ActionTypes _actionType;
        private HandStage _handStage;
        private RangeViewModel _amountRange;
        private bool _toPot;
        private bool _inBB;
        private bool _inM;
        private bool _toPrevAction;
        private RangeViewModel _stacksizeToXRange;
        private bool _isAllin;
        private bool _notAllin;

        public BetSizingOptionViewModel(BetSizingOption model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public List<ActionTypes> AvailableActionTypes => new List<ActionTypes> { ActionTypes.Bet, ActionTypes.Raise, ActionTypes.Call };

        public List<HandStage> AvailableHandStages => new List<HandStage> { HandStage.Preflop, HandStage.Postflop };

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public ActionTypes ActionType
        {
            get => _actionType;
            set
            {
                _actionType = value;
                RaisePropertyChanged(nameof(ActionType));
            }
        }

        public HandStage HandStage
        {
            get => _handStage;
            set
            {
                _handStage = value;
                RaisePropertyChanged(nameof(HandStage));
            }
        }

        public RangeViewModel AmountRange
        {
            get => _amountRange;
            set
            {
                _amountRange = value;
                RaisePropertyChanged(nameof(AmountRange));
            }
        }

        public bool ToPot
        {
            get => _toPot;
            set
            {
                _toPot = value;
                RaisePropertyChanged(nameof(ToPot));
            }
        }

        public bool InBB
        {
            get => _inBB;
            set
            {
                _inBB = value;
                RaisePropertyChanged(nameof(InBB));
            }
        }

        public bool InM
        {
            get => _inM;
            set
            {
                _inM = value;
                RaisePropertyChanged(nameof(InM));
            }
        }

        public bool ToPrevAction
        {
            get => _toPrevAction;
            set
            {
                _toPrevAction = value;
                RaisePropertyChanged(nameof(ToPrevAction));
            }
        }

        public RangeViewModel StacksizeToXRange
        {
            get => _stacksizeToXRange;
            set
            {
                _stacksizeToXRange = value;
                RaisePropertyChanged(nameof(StacksizeToXRange));
            }
        }

        public bool IsAllin
        {
            get => _isAllin;
            set
            {
                _isAllin = value;
                RaisePropertyChanged(nameof(IsAllin));
            }
        }

        public bool NotAllin
        {
            get => _notAllin;
            set
            {
                _notAllin = value;
                RaisePropertyChanged(nameof(NotAllin));
            }
        }

        public override void SetModel(BetSizingOption model)
        {
            Description = model.Description;
            ActionType = model.ActionType;
            HandStage = model.HandStage;
            AmountRange = new RangeViewModel(model.AmountRange);
            ToPot = model.ToPot;
            InBB = model.InBB;
            InM = model.InM;
            ToPrevAction = model.ToPrevAction;
            StacksizeToXRange = new RangeViewModel(model.StacksizeToXRange);
            IsAllin = model.IsAllin;
            NotAllin = model.NotAllin;
        }

        /// <summary>
        /// The id is kept from the model, so the sizing keeps its place in built statistics.
        /// </summary>
        public override BetSizingOption GetModel(BetSizingOption model)
        {
            model.Description = Description;
            model.ActionType = ActionType;
            model.HandStage = HandStage;
            model.AmountRange = AmountRange.GetModel(model.AmountRange);
            model.ToPot = ToPot;
            model.InBB = InBB;
            model.InM = InM;
            model.ToPrevAction = ToPrevAction;
            model.StacksizeToXRange = StacksizeToXRange.GetModel(model.StacksizeToXRange);
            model.IsAllin = IsAllin;
            model.NotAllin = NotAllin;
            return model;
        }
    }
}
