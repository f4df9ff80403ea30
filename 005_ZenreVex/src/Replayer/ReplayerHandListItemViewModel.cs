using Common;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// A row of the replayer's hand list: the hand and whether it is marked.
    /// </summary>
    public class ReplayerHandListItemViewModel : ObservableObject
    {
        private bool _isMarked;

        public ReplayerHandListItemViewModel(ReplayerHandListItem model, bool isMarked)
        {
            Model = model;
            _isMarked = isMarked;
        }

        public ReplayerHandListItem Model { get; }

        public bool IsMarked
        {
            get => _isMarked;
            set
            {
                _isMarked = value;
                RaisePropertyChanged(nameof(IsMarked));
            }
        }
    }
}
