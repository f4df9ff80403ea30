using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Settings of the last-hands list opened from a player's notes icon.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigNotesIconViewModel))]
    public class ConfigNotesIcon : SingleFileObject<ConfigNotesIcon>
    {
        private static ConfigNotesIcon _instance;

        public static ConfigNotesIcon I => _instance ?? (_instance = new ConfigNotesIcon().Load());

        [ProtoMember(1)]
        public bool ToShowOnlyWithShowdown;

        /// <summary>
        /// Hands whose final pot is smaller than this many big blinds are left out of the list.
        /// </summary>
        [ProtoMember(2)]
        public double MinPotSizeToShowInBB;
    }
}
