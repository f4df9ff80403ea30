using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// A PokerMaster user: the account uuid and the id shown at the table, which serves as the
    /// nickname.
    /// </summary>
    [ProtoContract]
    public class UserInfo
    {
        [ProtoMember(1)]
        public long Uuid;

        [ProtoMember(2)]
        public string SShowID;

        public string Nickname => SShowID;

        public override string ToString()
        {
            return $"{SShowID} ({Uuid})";
        }
    }
}
