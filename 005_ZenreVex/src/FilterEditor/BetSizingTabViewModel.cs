using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Bet sizing tab of the filter editor: the filter's own bet sizings. With none, the sizings of
    /// the bet sizing settings are used for the filter's last action.
    /// </summary>
    public class BetSizingTabViewModel : FilterTabViewModel<BetSizingTabViewModel>, IUndoRedoScope
    {
        private BetSizingListViewModel _betSizings;

        public BetSizingTabViewModel(Filter model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; }

        public BetSizingListViewModel BetSizings
        {
            get { return _betSizings; }
            set
            {
                _betSizings = value;
                RaisePropertyChanged(nameof(BetSizings));
            }
        }

        public override void SetModel(Filter model)
        {
            BetSizings = new BetSizingListViewModel((model.BetSizing ?? new ConfigBetSizing()).BetSizingOptions, UndoRedoManager);
        }

        public override Filter GetModel(Filter model)
        {
            model.BetSizing = model.BetSizing ?? new ConfigBetSizing();
            model.BetSizing.BetSizingOptions = BetSizings.GetModel();
            return model;
        }
    }
}
