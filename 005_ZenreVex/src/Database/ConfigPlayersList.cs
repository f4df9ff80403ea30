using System;
using Common;
using ProtoBuf;

namespace ZenreVex.Database
{
    /// <summary>
    /// State of the players list kept between runs: its filters, whether it is expanded and which
    /// mode was chosen.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigPlayersList : SingleFileObject<ConfigPlayersList>
    {
        private static ConfigPlayersList _instance;

        public static ConfigPlayersList I => _instance ?? (_instance = new ConfigPlayersList().Load());

        [ProtoMember(1)]
        public PlayersCashFilter PlayersCashFilter = new PlayersCashFilter();

        [ProtoMember(2)]
        public PlayersTournametnsFilter PlayersTournamentsFilter = new PlayersTournametnsFilter();

        [ProtoMember(3)]
        public bool IsExpanded;

        /// <summary>
        /// Null until the user picks cash or tournaments; the list then follows the hands in the
        /// database.
        /// </summary>
        [ProtoMember(4)]
        public bool? IsCashSelected;
    }
}
