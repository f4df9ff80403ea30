/*
 * Protobuf-serializable choice from a player selection: a flag for all heroes plus one selected
 * nickname and room.
 */
using ZenreVex.Poker;
using Common;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
    [ProtoBuf.ProtoContract]
    public class ReportsPlayersDialogResult
    {
        [ProtoBuf.ProtoMember(1)]
        public bool IsAllHeroesSelected;
        [ProtoBuf.ProtoMember(2)]
        public NicknameRoom SelectedPlayer;
    }
}
