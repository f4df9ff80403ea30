using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell showing how the player's blinds act against a steal (the action chosen).
    /// </summary>
    public class BlindsVsStealCellContentViewModel : SystemStatCellContentViewModel
    {
        private ActionTypes _actionType;

        public BlindsVsStealCellContentViewModel(BlindsVsStealCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
            : base(model, undoRedoManager, parent, setModel)
        {
            ActionType = model.ActionType;
        }

        public override string Name => "Blinds vs steal: " + ActionType;

        public ActionTypes ActionType
        {
            get { return _actionType; }
            set
            {
                _actionType = value;
                RaisePropertyChanged(nameof(ActionType));
            }
        }

        public override SystemStatCellContent GetModel(SystemStatCellContent model)
        {
            base.GetModel(model);
            ((BlindsVsStealCellContent)model).ActionType = ActionType;
            return model;
        }
    }
}
