/*
 * Holds the replayer settings for editing. SetModel copies six values from a ConfigReplayer into
 * observable properties, the setters raise PropertyChanged on each assignment, and GetModel copies
 * them back into the given model and returns it. A new setting has to be added as a field, a
 * property and a line in both copy methods.
 */
using Common;

namespace ZenreVex.Config
{
    public class ConfigReplayerViewModel : ConfigViewModelBase<ConfigReplayer>
    {
        private bool showOpponentsCards;
        private bool showHerosCards;
        private bool showBbsInsteadOfAmounts;
        /// <summary>
        /// Copied without any range check in either direction, so zero or negative values reach the
        /// model as they are.
        /// </summary>
        private int autoPlayActionIntervalMs;
        private bool synscronizeHUDWithRealGame;
        private bool replayerAlwaysOnTop;

        public bool ShowOpponentsCards
        {
            get { return showOpponentsCards; }
            set 
            { 
                showOpponentsCards = value;
                RaisePropertyChanged(nameof(ShowOpponentsCards));
            }
        }

        public bool ShowHerosCards
        {
            get { return showHerosCards; }
            set
            {
                showHerosCards = value;
                RaisePropertyChanged(nameof(ShowHerosCards));
            }
        }

        public bool ShowBbsInsteadOfAmounts
        {
            get { return showBbsInsteadOfAmounts; }
            set
            {
                showBbsInsteadOfAmounts = value;
                RaisePropertyChanged(nameof(ShowBbsInsteadOfAmounts));
            }
        }

        public int AutoPlayActionIntervalMs
        {
            get { return autoPlayActionIntervalMs; }
            set
            {
                autoPlayActionIntervalMs = value;
                RaisePropertyChanged(nameof(AutoPlayActionIntervalMs));
            }
        }

        public bool SynscronizeHUDWithRealGame
        {
            get { return synscronizeHUDWithRealGame; }
            set
            {
                synscronizeHUDWithRealGame = value;
                RaisePropertyChanged(nameof(SynscronizeHUDWithRealGame));
            }
        }

        public bool ReplayerAlwaysOnTop
        {
            get { return replayerAlwaysOnTop; }
            set
            {
                replayerAlwaysOnTop = value;
                RaisePropertyChanged(nameof(ReplayerAlwaysOnTop));
            }
        }

        public ConfigReplayerViewModel(ConfigReplayer model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
            // Called unconditionally after the base constructor, so the properties reflect the
            // model whatever setModel is.
            SetModel(model);
        }

        public override void SetModel(ConfigReplayer model)
        {
            // The order of copies differs from the property declarations but matches GetModel;
            // each assignment raises its own change notification, six in all.
            ShowOpponentsCards = model.ShowOpponentsCards;
            ShowBbsInsteadOfAmounts = model.ShowBbsInsteadOfAmounts;
            AutoPlayActionIntervalMs = model.AutoPlayActionIntervalMs;
            ShowHerosCards = model.ShowHerosCards;
            SynscronizeHUDWithRealGame = model.SynscronizeHUDWithRealGame;
            ReplayerAlwaysOnTop = model.ReplayerAlwaysOnTop;
        }

        public override ConfigReplayer GetModel(ConfigReplayer model)
        {
            // The model passed in is changed in place and returned.
            model.ShowOpponentsCards = ShowOpponentsCards;
            model.ShowBbsInsteadOfAmounts = ShowBbsInsteadOfAmounts;
            model.AutoPlayActionIntervalMs = AutoPlayActionIntervalMs;
            model.ShowHerosCards = ShowHerosCards;
            model.SynscronizeHUDWithRealGame = SynscronizeHUDWithRealGame;
            model.ReplayerAlwaysOnTop = ReplayerAlwaysOnTop;
            return model;
        }
    }
}
