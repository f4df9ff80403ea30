using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Editor of the popup of a profile of type T (a HUD profile or a popup profile). The profile's
    /// popup is edited on a copy; Save writes the edited popup into the profile and stores it.
    /// </summary>
    public abstract class EditorViewModel<T> : EditorViewModel where T : MultiEntity, IHasPopup
    {
        private T _selectedProfile;

        /// <summary>
        /// Opens the profile selected last time, or else the first profile.
        /// </summary>
        protected EditorViewModel()
            : this(null)
        {
        }

        protected EditorViewModel(T profile)
            : base(typeof(T).Name)
        {
            var repository = Workflow.Get<Repository<T>>();
            Profiles = new ObservableCollection<T>(repository.ListObjects);
            SaveCommand = new RelayCommand(SaveExecute, () => Profile != null && RootPopup != null);
            CreateProfileCommand = new RelayCommand(() => AddProfile(Workflow.Get<Factory<T>>().CreateObject()));
            CloneProfileCommand = new RelayCommand(() => AddProfile(Workflow.Get<Factory<T>>().CloneObject(SelectedProfile)), () => SelectedProfile != null);
            DeleteProfileCommand = new RelayCommand(DeleteProfileExecute, () => SelectedProfile != null && Profiles.Count > 1);
            AllowNotesContainer = typeof(T) == typeof(PopupProfile);
            AllowProfileDialog = true;

            var lastSelectedId = typeof(T) == typeof(HudProfile)
                ? ConfigPopupHudEditor.I.LastSelectedHudProfileId
                : ConfigPopupHudEditor.I.LastSelectedPopupProfileId;

            SelectedProfile = profile ?? Profiles.FirstOrDefault(x => x.Id == lastSelectedId) ?? Profiles.FirstOrDefault();
        }

        public ObservableCollection<T> Profiles { get; }

        /// <summary>
        /// The profile being edited.
        /// </summary>
        public T Profile { get; private set; }

        public T SelectedProfile
        {
            get { return _selectedProfile; }
            set
            {
                if (ReferenceEquals(_selectedProfile, value))
                    return;

                _selectedProfile = value;
                RaisePropertyChanged(nameof(SelectedProfile));
                OnSelectedProfileChanged(value);
            }
        }

        public ICommand SaveCommand { get; }

        /// <summary>
        /// A new profile with an empty popup, stored at once and selected; on a fresh install
        /// this makes the first profile.
        /// </summary>
        public ICommand CreateProfileCommand { get; }

        /// <summary>
        /// A stored copy of the selected profile (as last saved), selected.
        /// </summary>
        public ICommand CloneProfileCommand { get; }

        /// <summary>
        /// Deletes the selected profile's file and selects the first one left; the last profile
        /// is kept.
        /// </summary>
        public ICommand DeleteProfileCommand { get; }

        /// <summary>
        /// The popup of the profile is loaded into the editor as a copy, so nothing reaches the
        /// profile before Save.
        /// </summary>
        protected virtual void OnSelectedProfileChanged(T obj)
        {
            Profile = obj;
            RootPopup = obj == null
                ? null
                : new PopupViewModel((obj.Popup ?? new Popup()).CloneByProto(), this) { IsRootPopup = true };
        }

        private void AddProfile(T profile)
        {
            Profiles.Add(profile);
            SelectedProfile = profile;
        }

        private void DeleteProfileExecute()
        {
            var profile = SelectedProfile;
            Workflow.Get<Repository<T>>().RemoveAndDeleteObject(profile);
            Profiles.Remove(profile);
            SelectedProfile = Profiles.FirstOrDefault();
        }

        /// <summary>
        /// Writes the edited popup into the profile and saves the profile.
        /// </summary>
        public void SaveExecute()
        {
            Profile.Popup = RootPopup.GetModel(RootPopup.Model.CloneByProto());
            Profile.SaveEntity();
        }
    }
}
