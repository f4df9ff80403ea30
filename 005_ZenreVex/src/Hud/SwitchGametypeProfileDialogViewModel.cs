using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The dialog that switches the profile (of type T) used for a game type, or switches to
    /// another game type with its profile. The choice is passed to the observer.
    /// </summary>
    public class SwitchGametypeProfileDialogViewModel<T> : ObservableObject where T : MultiEntity
    {
        private readonly GameTypeOption _initialGameType;
        private readonly ISwitchProfileDialogObserver _observer;
        private GameTypeOption _selectedGameType;
        private T _selectedProfile;

        public SwitchGametypeProfileDialogViewModel(GameTypeOption gameType, int profileId, ISwitchProfileDialogObserver observer)
        {
            _initialGameType = gameType;
            _observer = observer;
            _selectedGameType = gameType;
            _selectedProfile = Profiles.FirstOrDefault(x => x.Id == profileId);
        }

        public List<GameTypeOption> GameTypes => ConfigGameTypes.I.GameTypes;

        public List<T> Profiles => Workflow.Get<Repository<T>>()?.ListObjects ?? new List<T>();

        public GameTypeOption SelectedGameType
        {
            get => _selectedGameType;
            set
            {
                _selectedGameType = value;
                RaisePropertyChanged(nameof(SelectedGameType));
            }
        }

        public T SelectedProfile
        {
            get => _selectedProfile;
            set
            {
                _selectedProfile = value;
                RaisePropertyChanged(nameof(SelectedProfile));
            }
        }

        /// <summary>
        /// Passes the choice on: a profile switch when the game type stayed the same, a game type
        /// switch otherwise.
        /// </summary>
        public ICommand SwitchCommand => new RelayCommand(() =>
        {
            if (Equals(SelectedGameType, _initialGameType))
                _observer.OnProfileSwitched(SelectedGameType, SelectedProfile.Id);
            else
                _observer.OnGameTypeSwitched(SelectedGameType, SelectedProfile.Id);
        }, () => _observer != null && SelectedGameType != null && SelectedProfile != null);
    }
}
