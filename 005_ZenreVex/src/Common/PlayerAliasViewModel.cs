/*
 * Wraps a PlayerAlias for editing. SetModel copies its de-duplicated players and its HUD flag into
 * observable properties, and GetModel writes them back. Title stays in the form "Name (count)"
 * because the player-count handler and OnPropertyChanged update it. IsChanged becomes true when
 * Name or IntegrateIntoHud changes or the player collection changes. This is suppressed while
 * IsSettingModel is true, so loading a model does not count as an edit.
 */
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace ZenreVex.Common
{
    public class PlayerAliasViewModel : MultiEntityViewModel<PlayerAlias>
    {
        private bool _isChanged;

        public PlayerAliasViewModel(PlayerAlias model)
            : base(model)
        {
            Title = ToString();
            PropertyChanged += OnPropertyChanged;
            // Players must already hold a collection when the constructor body runs, or this
            // subscription fails.
            Players.CollectionChanged += PlayersOnCollectionChanged;
        }

        /// <summary>
        /// The setter raises no PropertyChanged, so setting IsChanged does not re-enter
        /// OnPropertyChanged.
        /// </summary>
        public bool IsChanged
        {
            get { return _isChanged; }
            set { _isChanged = value; }
        }

        public override void SetModel(PlayerAlias model)
        {
            base.SetModel(model);

            // From here to the reset below, the change handlers skip marking IsChanged for the
            // values being loaded.
            IsSettingModel = true;

            // Distinct removes duplicate NicknameRoom entries by their equality before they reach
            // the list.
            Players = model.Players.Distinct().ToObservableCollection();

            PlayersCount = Players.Count;
            // This subscription is on the new collection, so PlayersCount follows later adds and
            // removes.
            Players.CollectionChanged += PlayersCountOnCollectionChanged;

            IntegrateIntoHud = model.IntegrateIntoHud;
            IsSettingModel = false;
        }

        public override PlayerAlias GetModel(PlayerAlias model)
        {
            base.GetModel(model);

            // De-duplicating again keeps a player added twice from being stored twice.
            model.Players = Players.Distinct().ToList();

            model.IntegrateIntoHud = IntegrateIntoHud;

            return model;
        }

        private ObservableCollection<NicknameRoom> _players;

        public ObservableCollection<NicknameRoom> Players
        {
            get { return _players; }
            set
            {
                _players = value;
                RaisePropertyChanged("Players");
            }
        }

        private int _playersCount;

        public int PlayersCount
        {
            get { return _playersCount; }
            set
            {
                _playersCount = value;
                RaisePropertyChanged("PlayersCount");
            }
        }

        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        private bool _isNameInEditMode;

        public bool IsNameInEditMode
        {
            get { return _isNameInEditMode; }
            set
            {
                _isNameInEditMode = value;
                RaisePropertyChanged("IsNameInEditMode");
            }
        }

        private bool _integrateIntoHud;

        public bool IntegrateIntoHud
        {
            get { return _integrateIntoHud; }
            set
            {
                _integrateIntoHud = value;
                RaisePropertyChanged("IntegrateIntoHud");
            }
        }

        public ICommand AddPlayerCommand
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        // Nothing is added when the dialog returns no value. An added player
                        // raises CollectionChanged, which updates PlayersCount and through it
                        // Title.
                        var nickname = SearchPlayerService.ShowSearchPlayerDialog();
                        if (nickname.HasValue)
                            Players.Add(nickname.Value);
                    });
            }
        }

        public override string ToString()
        {
            // For example, Name "Reg" with 3 players gives "Reg (3)".
            return string.Format("{0} ({1})", Name, PlayersCount);
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PlayersCount" || e.PropertyName == "Name")
            {
                Title = ToString();
            }

            // PlayersCount is left out of this check, because it also changes during loading and
            // on every player edit.
            if ((e.PropertyName == "Name" || e.PropertyName == "IntegrateIntoHud") && !IsSettingModel)
            {
                IsChanged = true;
            }
        }

        private void PlayersOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (!IsSettingModel)
            {
                IsChanged = true;
            }
        }

        private void PlayersCountOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            PlayersCount = Players.Count;
        }
    }
}
