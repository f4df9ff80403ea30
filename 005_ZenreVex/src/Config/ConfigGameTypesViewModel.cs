using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Edits the list of game types, each with the HUD and popup profiles used for it.
    /// </summary>
    public class ConfigGameTypesViewModel : ConfigViewModelBase<ConfigGameTypes>
    {
        private GameTypesListViewModel _gameTypes;

        public ConfigGameTypesViewModel(ConfigGameTypes model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public GameTypesListViewModel GameTypes
        {
            get => _gameTypes;
            set
            {
                _gameTypes = value;
                RaisePropertyChanged(nameof(GameTypes));
            }
        }

        public override void SetModel(ConfigGameTypes model)
        {
            GameTypes = new GameTypesListViewModel(model.GameTypes, new UndoRedoManager());
        }

        public override ConfigGameTypes GetModel(ConfigGameTypes model)
        {
            model.GameTypes = GameTypes.GetModel();
            return model;
        }
    }
}
