using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One checkbox of the action filter: the value it stands for and whether it is ticked.
    /// </summary>
    public class PreflopActionFacingViewModel : ObservableObject
    {
        private bool _isSelected;

        public PreflopActionFacingViewModel(PreflopActionFacing action, bool isSelected)
        {
            Action = action;
            _isSelected = isSelected;
        }

        public PreflopActionFacing Action { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
