using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell showing the player's cash win rate: a text cell whose value is drawn in one colour when
    /// positive and another when negative.
    /// </summary>
    public class CashWinRateContentViewModel : TextCellContentViewModel
    {
        private ColorPickerViewModel _positiveColor;
        private ColorPickerViewModel _negativeColor;

        public CashWinRateContentViewModel(CashWinRateCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
            : base(model, undoRedoManager, parent, setModel)
        {
            PositiveColor = new ColorPickerViewModel(model.PositiveColor);
            NegativeColor = new ColorPickerViewModel(model.NegativeColor);
        }

        public ColorPickerViewModel PositiveColor
        {
            get { return _positiveColor; }
            set
            {
                _positiveColor = value;
                RaisePropertyChanged(nameof(PositiveColor));
            }
        }

        public ColorPickerViewModel NegativeColor
        {
            get { return _negativeColor; }
            set
            {
                _negativeColor = value;
                RaisePropertyChanged(nameof(NegativeColor));
            }
        }

        public override TextCellContent GetModel(TextCellContent model)
        {
            var cashWinRate = model as CashWinRateCellContent ?? new CashWinRateCellContent();
            base.GetModel(cashWinRate);
            cashWinRate.PositiveColor = PositiveColor.SelectedColor;
            cashWinRate.NegativeColor = NegativeColor.SelectedColor;
            return cashWinRate;
        }

        public override string ToString()
        {
            return "Cash win rate";
        }
    }
}
