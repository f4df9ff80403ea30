/*
 * Keeps the showdowns-only flag and the hand list view for binding, starting the flag from the
 * notes-icon config and writing it back there whenever it changes.
 */
namespace ZenreVex.DataView
{
    using System.ComponentModel;

    using global::Common;

    using ZenreVex.Config;

    public class LastHandsDialogViewModel : ObservableObject
    {
        private bool _showdownsOnly;
        private HandList.HandListView _handListView;

        public LastHandsDialogViewModel()
        {
            // Set on the field directly, so loading the flag does not save it back.
            _showdownsOnly = ConfigNotesIcon.I.ToShowOnlyWithShowdown;
            // Listens to its own change notifications so that ShowdownsOnly changes are saved in
            // one place.
            PropertyChanged += OnPropertyChanged;
        }

        public bool ShowdownsOnly
        {
            get
            {
                return _showdownsOnly;
            }

            set
            {
                // Only a real change raises the notification, so setting the same value saves
                // nothing.
                var revert = _showdownsOnly != value;
                _showdownsOnly = value;

                if (revert)
                {
                    RaisePropertyChanged(nameof(ShowdownsOnly));
                }
            }
        }

        public HandList.HandListView HandListView
        {
            get
            {
                return _handListView;
            }

            set
            {
                _handListView = value;
                RaisePropertyChanged(nameof(HandListView));
            }
        }
        
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ShowdownsOnly):
                    ConfigNotesIcon.I.ToShowOnlyWithShowdown = ShowdownsOnly;
                    ConfigNotesIcon.I.Save();
                    break;
            }
        }
    }
}
