/*
 * Edits the general stats-popup settings. SetModel copies four values from ConfigStatsPopupGeneral
 * into bindable properties, and GetModel writes the same four back onto the model it is given and
 * returns it. Each property setter raises a change notification, so bound controls refresh when
 * SetModel runs.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    public class ConfigStatsPopupGeneralViewModel : ConfigViewModelBase<ConfigStatsPopupGeneral>
    {
        private bool openAssignedPopupOnMouseClick;
        private int statsPopupOnHoverDelayInPopup;
        private int statsPopupOnHoverDelayInHud;
        private bool hideDefaultPopupIfAssigned;
        private bool closeOnLeftClick;

        public ConfigStatsPopupGeneralViewModel(ConfigStatsPopupGeneral model, bool setModel = true, object parent = null) : base(model, setModel, parent) { }

        /// <summary>
        /// Each setter raises its own notification. The order of these assignments does not matter,
        /// because no property depends on another.
        /// </summary>
        public override void SetModel(ConfigStatsPopupGeneral model)
        {
            HideDefaultPopupIfAssigned = model.HideDefaultPopupIfAssigned;
            OpenAssignedPopupOnMouseClick = model.OpenAssignedPopupOnMouseClick;
            StatsPopupOnHoverDelayInHud = model.StatsPopupOnHoverDelayInHud;
            StatsPopupOnHoverDelayInPopup = model.StatsPopupOnHoverDelayInPopup;
        }

        /// <summary>
        /// The hover delays are copied unchanged. ConfigStatsPopupGeneral.HoverDelay later uses
        /// StatsPopupOnHoverDelayInHud for the HUD and StatsPopupOnHoverDelayInPopup otherwise, so
        /// with the field initial values a HUD button gets 500 and the popup tab gets 0.
        /// </summary>
        public override ConfigStatsPopupGeneral GetModel(ConfigStatsPopupGeneral model)
        {
            model.OpenAssignedPopupOnMouseClick = OpenAssignedPopupOnMouseClick;
            model.HideDefaultPopupIfAssigned = HideDefaultPopupIfAssigned;
            model.StatsPopupOnHoverDelayInHud = StatsPopupOnHoverDelayInHud;
            model.StatsPopupOnHoverDelayInPopup = StatsPopupOnHoverDelayInPopup;
            return model;
        }

        public bool OpenAssignedPopupOnMouseClick
        {
            get => openAssignedPopupOnMouseClick;
            set
            {
                openAssignedPopupOnMouseClick = value;
                RaisePropertyChanged(nameof(OpenAssignedPopupOnMouseClick));
            }
        }

        /// <summary>
        /// Delay used in the stats popup tab; this setter accepts any int, negative values
        /// included, and stores it as given.
        /// </summary>
        public int StatsPopupOnHoverDelayInPopup
        {
            get => statsPopupOnHoverDelayInPopup;
            set
            {
                statsPopupOnHoverDelayInPopup = value;
                RaisePropertyChanged(nameof(StatsPopupOnHoverDelayInPopup));
            }
        }

        /// <summary>
        /// Delay used for stat buttons on the HUD; like the popup delay, any int is accepted here
        /// and saved unchanged.
        /// </summary>
        public int StatsPopupOnHoverDelayInHud
        {
            get => statsPopupOnHoverDelayInHud;
            set
            {
                statsPopupOnHoverDelayInHud = value;
                RaisePropertyChanged(nameof(StatsPopupOnHoverDelayInHud));
            }
        }
        
        public bool HideDefaultPopupIfAssigned
        {
            get => hideDefaultPopupIfAssigned;
            set
            {
                hideDefaultPopupIfAssigned = value;
                RaisePropertyChanged(nameof(HideDefaultPopupIfAssigned));
            }
        }

        public bool CloseOnLeftClick
        {
            get => closeOnLeftClick;
            set
            {
                closeOnLeftClick = value;
                RaisePropertyChanged(nameof(CloseOnLeftClick));
            }
        }
    }
}
