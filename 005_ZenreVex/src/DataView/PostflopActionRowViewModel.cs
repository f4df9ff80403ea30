using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One checkbox of the action filter: the value it stands for and whether it is ticked.
    /// </summary>
    public class PostflopActionRowViewModel : ObservableObject
    {
        private bool _isSelected;

        public PostflopActionRowViewModel(PostflopActionRows row, bool isSelected)
        {
            Row = row;
            _isSelected = isSelected;
        }

        public PostflopActionRows Row { get; }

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
