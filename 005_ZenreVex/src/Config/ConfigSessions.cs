using System;
using Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Sessions window settings: the last chosen player or alias, the date range and whether the
    /// tournament sessions were shown. Protobuf field numbers must not change.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigSessions : SingleFileObject<ConfigSessions>
    {
        private static ConfigSessions i;

        public static ConfigSessions I => i ?? (i = new ConfigSessions().Load());

        [ProtoMember(1, IsRequired = true)]
        public bool IsTourniesSessionsSelected;

        [ProtoMember(2)]
        public int LastSelectedAliasId;

        [ProtoMember(3)]
        public NicknameRoom? LastSelectedPlayer;

        [ProtoMember(4)]
        public ReportDateRange DateRange;
    }
}
