using System;
using System.Windows;
using Common;
using ZenreVex.Database;
using ZenreVex.Import;
using ProtoBuf;

namespace ZenreVex.Config
{
    [System.Serializable]
    [ViewModel(typeof(ConfigStatsPopupGeneralViewModel))]
    [ProtoContract]
    [Config]
    public class ConfigStatsPopupGeneral : SingleFileObject<ConfigStatsPopupGeneral>
    {
        public static ConfigStatsPopupGeneral I => _i ?? (_i = new ConfigStatsPopupGeneral().Load());

        private static ConfigStatsPopupGeneral _i;


        [ProtoMember(1, IsRequired = true)]
        public bool OpenAssignedPopupOnMouseClick = true;
        /// <summary>
        /// No initializer, so the hover delay inside the popup tab defaults to 0, while the HUD
        /// delay defaults to 500.
        /// </summary>
        [ProtoMember(2)]
        public int StatsPopupOnHoverDelayInPopup;
        [ProtoMember(3, IsRequired = true)]
        public int StatsPopupOnHoverDelayInHud = 500;
        [ProtoMember(4, IsRequired = true)]
        public bool HideDefaultPopupIfAssigned = true;

        /// <summary>
        /// Returns hover delay in settings depending on isHud.
        /// isHud = false is used in Stats Popup Tab
        /// isHud = true is used in Stat Buttons on Hud
        /// </summary>
        /// <param name="isHud"></param>
        /// <returns></returns>
        public static int HoverDelay(bool isHud) => isHud ? I.StatsPopupOnHoverDelayInHud : I.StatsPopupOnHoverDelayInPopup;
    }

}
