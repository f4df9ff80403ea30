/*
 * Backs the hand plot window. It holds the plot data of the shown hand, the drawing options and an
 * editable view of the plot settings, and it exposes next and previous commands. A navigation call
 * to the provider runs on a worker thread. The result is rebuilt into HandPlotInfo with the base
 * stats provider, and the setter raises a change notification for the bound view. Editing any
 * settings property saves the settings and replaces Options with ones derived from them.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class HandPlotWindowViewModel : ObservableObject
    {
        #region Fields

        private readonly IHandPlotNavigationProvider _navigationProvider;
        private readonly IHandNotesProvider _handNotesProvider;
        private readonly IBaseStatsProvider _baseStatsProvider;
        private ConfigHandPlotViewModel _configHandPlot;
        private HandPlotOptions _options;
        private HandPlotInfo _handPlotInfo;

        #endregion

        public HandPlotWindowViewModel(Hand hand, IHandPlotNavigationProvider navigationProvider,
            IHandNotesProvider handNotesProvider, IBaseStatsProvider baseStatsProvider, HandPlotOptions options)
        {
            _navigationProvider = navigationProvider;
            _handNotesProvider = handNotesProvider;
            _baseStatsProvider = baseStatsProvider;

            Options = options;
            // Wraps the shared settings instance, so the edits made here change and save that
            // instance.
            ConfigHandPlot = new ConfigHandPlotViewModel(ZenreVex.ConfigHandPlot.I);
            // A settings change saves them and redraws the hand with the new options; the
            // highlighted player stays.
            ConfigHandPlot.PropertyChanged += (s, e) =>
            {
                ConfigHandPlot.GetModel().Save();
                UpdateFromConfig();
            };

            // The first plot is built at once from the given hand, before any navigation.
            HandPlotInfo = HandPlotInfo.FromHand(hand, baseStatsProvider);
        }

        private void UpdateFromConfig()
        {
            // A new options object replaces the old one, and the Options setter raises its
            // notification so the view redraws.
            Options = ConfigHandPlot.GetModel().ToHandPlotOptions();
        }

        #region Public

        public ConfigHandPlotViewModel ConfigHandPlot
        {
            get
            {
                return _configHandPlot;
            }
            set
            {
                _configHandPlot = value;
                RaisePropertyChanged("ConfigHandPlot");
            }
        }

        public HandPlotOptions Options
        {
            get
            {
                return _options;
            }
            set
            {
                _options = value;
                RaisePropertyChanged("Options");
            }
        }

        public ICommand NextHandCommand
        {
            get
            {
                // A new RelayCommand is created on every read. Its can-execute check is the
                // provider's HasNextHand, evaluated against the current cursor.
                return new RelayCommand(NextHand, _navigationProvider.HasNextHand);
            }
        }

        public ICommand PreviousHandCommand
        {
            get
            {
                // Mirrors NextHandCommand, with HasPreviousHand as the can-execute check.
                return new RelayCommand(PreviousHand, _navigationProvider.HasPreviousHand);
            }
        }

        public HandPlotInfo HandPlotInfo
        {
            get
            {
                return _handPlotInfo;
            }
            set
            {
                _handPlotInfo = value;
                RaisePropertyChanged("HandPlotInfo");
            }
        }

        #endregion

        #region Private

        private async void PreviousHand()
        {
            // The provider may load the hand from storage, so the call runs off the UI thread. The
            // await resumes on the captured context before HandPlotInfo is set.
            Hand hand = await Task.Run(() => _navigationProvider.PreviousHand());

            // A null hand leaves the current plot unchanged.
            if (hand != null)
                HandPlotInfo = HandPlotInfo.FromHand(hand, _baseStatsProvider);
        }

        private async void NextHand()
        {
            // An exception thrown by the provider here surfaces from this async void method, not
            // to a caller.
            Hand hand = await Task.Run(() => _navigationProvider.NextHand());

            if (hand != null)
                HandPlotInfo = HandPlotInfo.FromHand(hand, _baseStatsProvider);
        }

        #endregion
    }
}
