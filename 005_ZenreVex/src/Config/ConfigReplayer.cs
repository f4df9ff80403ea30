using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Replayer settings; also remembers the replayer window widths and the replayer profile chosen
    /// for each room.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigReplayerViewModel))]
    public class ConfigReplayer : SingleFileObject<ConfigReplayer>
    {
        private static ConfigReplayer _instance;

        public static ConfigReplayer I => _instance ?? (_instance = new ConfigReplayer().Load());

        [ProtoMember(1, IsRequired = true)]
        public bool ShowOpponentsCards = true;

        [ProtoMember(2, IsRequired = true)]
        public bool ShowHerosCards = true;

        [ProtoMember(3)]
        public bool ShowBbsInsteadOfAmounts;

        [ProtoMember(4, IsRequired = true)]
        public int AutoPlayActionIntervalMs = 1000;

        [ProtoMember(5)]
        public bool SynscronizeHUDWithRealGame;

        [ProtoMember(6)]
        public bool ReplayerAlwaysOnTop;

        [ProtoMember(7)]
        public double ReplayerWidth;

        [ProtoMember(8)]
        public double MiniReplayerWidth;

        /// <summary>
        /// The replayer profile (its root directory) last chosen for hands of each room.
        /// </summary>
        [ProtoMember(9)]
        public Dictionary<Rooms, string> ReplayersForRooms = new Dictionary<Rooms, string>();
    }
}
