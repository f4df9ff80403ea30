using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// General HUD behaviour: hiding, locking, spacing and scaling of the HUD on the tables.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigHudGeneralViewModel))]
    public class ConfigHudGeneral : SingleFileObject<ConfigHudGeneral>
    {
        private static ConfigHudGeneral _instance;

        public static ConfigHudGeneral I => _instance ?? (_instance = new ConfigHudGeneral().Load());

        /// <summary>
        /// Gaps kept between the HUD area and the table window's edges.
        /// </summary>
        [ProtoMember(1)]
        public double HudAreaGapX;

        [ProtoMember(2)]
        public double HudAreaGapY;

        [ProtoMember(3)]
        public bool HideHudIfFolded;

        [ProtoMember(4)]
        public bool IsHudLocked;

        [ProtoMember(5)]
        public bool CustomGapBetweenStats;

        [ProtoMember(6, IsRequired = true)]
        public double GapBetweenStatsX = 1;

        [ProtoMember(7, IsRequired = true)]
        public double GapBetweenStatsY = 3;

        [ProtoMember(8)]
        public bool HideHudIfHeroFolded;

        [ProtoMember(9, IsRequired = true)]
        public bool EnableHudScaling = true;

        [ProtoMember(10)]
        public bool EnableHudBasedOnConvertedHh;

        [ProtoMember(11)]
        public bool UpdateHudOnlyOnHerosAction;

        /// <summary>
        /// The HUD is never scaled below this share of its designed size.
        /// </summary>
        [ProtoMember(12, IsRequired = true)]
        public double MinHudScaleRatio = 0.5;

        [ProtoMember(13)]
        public bool ShowLastShowdown;

        [ProtoMember(14)]
        public bool DisablePopups;
    }
}
