using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Which win graph lines are drawn and the units of the amounts. Saved per game kind in
    /// ConfigWinGraphOptions; protobuf field numbers must not change.
    /// </summary>
    [ProtoContract]
    public class WinGraphOptions
    {
        [ProtoMember(1, IsRequired = true)]
        public bool IsNetWonShown;

        [ProtoMember(2, IsRequired = true)]
        public bool IsWonWithoutSdShown;

        [ProtoMember(3, IsRequired = true)]
        public bool IsWonAtSdShown;

        [ProtoMember(4, IsRequired = true)]
        public bool IsAllinEvShown;

        [ProtoMember(5, IsRequired = true)]
        public AmountUnits AmountUnits;

        public bool IsAnyGraphShown()
        {
            return IsNetWonShown || IsWonWithoutSdShown || IsWonAtSdShown || IsAllinEvShown;
        }

        public WinGraphOptions Clone()
        {
            return (WinGraphOptions)MemberwiseClone();
        }
    }
}
