using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Remembers that the user has removed PokerStars from the rooms list, so ConfigRooms no longer
    /// adds PokerStars and Pacific back on load.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigRoomsRestrictions : SingleFileObject<ConfigRoomsRestrictions>
    {
        private static ConfigRoomsRestrictions _instance;

        private static ConfigRoomsRestrictions I => _instance ?? (_instance = new ConfigRoomsRestrictions().Load());

        [ProtoMember(1)]
        public bool IsUserAware;

        /// <summary>
        /// Setting it saves the flag at once.
        /// </summary>
        public static bool IsAware
        {
            get => I.IsUserAware;
            set
            {
                I.IsUserAware = value;
                I.Save();
            }
        }
    }
}
