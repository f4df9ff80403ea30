using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// One game type of the game types list: its name, the game it matches and the HUD and popup
    /// profiles used for it.
    /// </summary>
    public class GameTypeOptionViewModel : ViewModelBase<GameTypeOption>
    {
        private string _name;
        private GameTypeViewModel _gameType;
        private HudProfile _hudProfile;
        private PopupProfile _popupProfile;

        public GameTypeOptionViewModel(GameTypeOption model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public List<HudProfile> AvailableHudProfiles => Workflow.Get<Repository<HudProfile>>().ListObjects;

        public List<PopupProfile> AvailablePopupProfiles => Workflow.Get<Repository<PopupProfile>>().ListObjects;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public GameTypeViewModel GameType
        {
            get => _gameType;
            set
            {
                _gameType = value;
                RaisePropertyChanged(nameof(GameType));
            }
        }

        public HudProfile HudProfile
        {
            get => _hudProfile;
            set
            {
                _hudProfile = value;
                RaisePropertyChanged(nameof(HudProfile));
            }
        }

        public PopupProfile PopupProfile
        {
            get => _popupProfile;
            set
            {
                _popupProfile = value;
                RaisePropertyChanged(nameof(PopupProfile));
            }
        }

        public override void SetModel(GameTypeOption model)
        {
            Name = model.Name;
            GameType = new GameTypeViewModel();
            GameType.Model = model.GameType;
            GameType.SetModel(model.GameType);
            HudProfile = model.HudProfileId.GetEntity<HudProfile>();
            PopupProfile = model.PopupProfileId.GetEntity<PopupProfile>();
        }

        /// <summary>
        /// A game type left without a profile keeps id 0, which means no profile.
        /// </summary>
        public override GameTypeOption GetModel(GameTypeOption model)
        {
            model.Name = Name;
            model.GameType = GameType.GetModel(model.GameType);
            model.HudProfileId = HudProfile?.Id ?? 0;
            model.PopupProfileId = PopupProfile?.Id ?? 0;
            return model;
        }
    }
}
