/*
 * Lets the user edit the stored player aliases, each shown through a PlayerAliasViewModel built
 * from the repository that Workflow supplies. The add and remove commands change the Aliases
 * collection, and any such change sets IsAliasesColectionChanged through the CollectionChanged
 * handler. Save reads that flag to choose its path. With the flag set it adds new aliases, saves
 * edited ones and deletes stored ones that are no longer listed. Without it, it only saves the
 * aliases marked IsChanged.
 */
using Common;
using static Common.Workflow;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace ZenreVex.Common
{
    public class ConfigPlayerAliasesViewModel : ObservableObject
    {
        private Repository<PlayerAlias> _repository;

        public bool IsAliasesColectionChanged;

        /// <summary>
        /// Lists the stored aliases; adding or removing one marks the collection as changed.
        /// </summary>
        public ConfigPlayerAliasesViewModel()
        {
            _repository = Workflow.Get<Repository<PlayerAlias>>();
            Aliases = _repository.ListObjects.Select(x => new PlayerAliasViewModel(x)).ToObservableCollection();
            // The handler is attached after the collection is filled, so loading the stored
            // aliases does not count as a change.
            Aliases.CollectionChanged += AliasesOnCollectionChanged;
        }

        private ObservableCollection<PlayerAliasViewModel> _aliases;
        public ObservableCollection<PlayerAliasViewModel> Aliases
        {
            get { return _aliases; }
            set
            {
                _aliases = value;
                RaisePropertyChanged("Aliases");
            }
        }

        private PlayerAliasViewModel _selectedAlias;
        public PlayerAliasViewModel SelectedAlias
        {
            get
            {
                return _selectedAlias;
            }

            set
            {
                _selectedAlias = value;
                RaisePropertyChanged("SelectedAlias");
            }
        }

        public ICommand AddAliasCommand
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        // A new alias gets a generated id and an empty player list. It stays out
                        // of the repository until Save runs.
                        var newAlias = new PlayerAlias
                        {
                            Name = "new name",
                            Id = IdHelper.GenerateUniqueId(),
                            Players = new List<NicknameRoom>()
                        };

                        // It is flagged as changed and opened for editing so that the user can
                        // replace the placeholder name at once.
                        Aliases.Add(new PlayerAliasViewModel(newAlias)
                        {
                            IsNameInEditMode = true,
                            IsChanged = true
                        });
                    });
            }
        }

        public RelayCommand<PlayerAliasViewModel> RemoveAliasCommand
        {
            get
            {
                return new RelayCommand<PlayerAliasViewModel>(a =>
                    {
                        // Removing through Aliases raises CollectionChanged, which makes the next
                        // Save run its full sync path.
                        Aliases.RemoveIfExists(a);
                    });
            }
        }

        public void Save()
        {
            if (IsAliasesColectionChanged)
            {
                foreach (var alias in Aliases)
                {
                    // An id that the repository lacks marks an alias added in this session. It is
                    // added, saved and announced through the event aggregator.
                    if (!_repository.Contains(alias.Model.Id))
                    {
                        var aliasEntity = alias.GetModel();

                        _repository.AddObject(aliasEntity);
                        _repository.SaveObject(aliasEntity);

                        EventAggregator.GetEvent<MultiEntityCreated<PlayerAlias>>().Publish(aliasEntity);
                    }
                    else if(alias.IsChanged)
                    {
                        _repository.SaveObject(alias.GetModel());
                    }
                }
                // A stored alias survives only if a listed view model has its id and at least one
                // player. For example, a listed alias with 0 players is deleted here, even after
                // the loop has just saved it.
                _repository.ListObjects.Where(a=>!Aliases.Any(y=>y.Model.Id == a.Id && y.Players.Count>0)).ToList().ForEach(a=>_repository.RemoveAndDeleteObject(a));
            }
            else
            {
                // When no alias was added or removed, only the aliases flagged IsChanged are
                // written back.
                Aliases.Where(p=>p.IsChanged)
                       .ForEach(a => _repository.SaveObject(a.GetModel()));
            }
        }

        private void AliasesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            IsAliasesColectionChanged = true;
        }
    }
}
