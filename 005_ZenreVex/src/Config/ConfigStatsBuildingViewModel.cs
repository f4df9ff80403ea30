/*
 * Mirrors three ConfigStatsBuilding settings as bindable properties. SetModel copies them in, each
 * setter raises PropertyChanged under its own property name, and GetModel copies them back onto
 * the supplied model and returns it.
 */
using System.Collections.Generic;

namespace ZenreVex.Config
{
    public class ConfigStatsBuildingViewModel: ConfigViewModelBase<ConfigStatsBuilding>
    {
        public ConfigStatsBuildingViewModel(ConfigStatsBuilding model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// AvailableSessionBreaks is not copied here or in GetModel, so it holds only what a caller
        /// assigns.
        /// </summary>
        public override void SetModel(ConfigStatsBuilding model)
        {
            AutoHeroIsFishOr1RegLeft = model.AutoHeroIsFishOr1RegLeft;
            MaxBreakDuringSessionMin = model.MaxBreakDuringSessionMin;
            ExcludePlayMoneyHandsFromStats = model.ExcludePlayMoneyHandsFromStats;
        }

        public override ConfigStatsBuilding GetModel(ConfigStatsBuilding model)
        {
            model.AutoHeroIsFishOr1RegLeft = AutoHeroIsFishOr1RegLeft;
            model.MaxBreakDuringSessionMin = MaxBreakDuringSessionMin;
            model.ExcludePlayMoneyHandsFromStats = ExcludePlayMoneyHandsFromStats;
            return model;
        }

        /// <summary>
        /// Unlike the other properties, replacing this list raises no change notification, so a
        /// bound view keeps showing the old list.
        /// </summary>
        private List<int> _breaks;
        public List<int> AvailableSessionBreaks
        {
            get => _breaks;
            set => _breaks = value;
        }

        private bool _autoHeroIsFishOr1RegLeft;
        public bool AutoHeroIsFishOr1RegLeft
        {
            get => _autoHeroIsFishOr1RegLeft;
            set
            {
                _autoHeroIsFishOr1RegLeft = value;
                // The string must match the property name exactly, or bindings on this property
                // will not refresh.
                RaisePropertyChanged("AutoHeroIsFishOr1RegLeft");
            }
        }

        private int _maxBreakDuringSessionMin;
        public int MaxBreakDuringSessionMin
        {
            get => _maxBreakDuringSessionMin;
            set
            {
                _maxBreakDuringSessionMin = value;
                RaisePropertyChanged("MaxBreakDuringSessionMin");
            }
        }

        private bool _excludePlayMoneyHandsFromStats;
        public bool ExcludePlayMoneyHandsFromStats
        {
            get => _excludePlayMoneyHandsFromStats;
            set
            {
                _excludePlayMoneyHandsFromStats = value;
                RaisePropertyChanged("ExcludePlayMoneyHandsFromStats");
            }
        }
    }
}
