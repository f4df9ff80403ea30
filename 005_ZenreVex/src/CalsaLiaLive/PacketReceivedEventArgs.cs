using System;
using CalsaLiaLive.Traffic;
using ProtoBuf;

namespace CalsaLiaLive
{
    /// <summary>
    /// Payload of one captured TCP segment with both ends of its connection. Serializable, so the
    /// packets of a failed hand can be saved and read back.
    /// </summary>
    [ProtoContract]
    public class PacketReceivedEventArgs : EventArgs
    {
        [ProtoMember(1)]
        public IpAddressPort Source;

        [ProtoMember(2)]
        public IpAddressPort Destination;

        /// <summary>
        /// The TCP payload.
        /// </summary>
        [ProtoMember(3)]
        public byte[] Data;

        [ProtoMember(4)]
        public DateTime Time;

        /// <summary>
        /// Process that owns the local end of the connection, 0 when unknown.
        /// </summary>
        [ProtoMember(5)]
        public int ProcessId;

        public string IPSource => Source?.Ip;

        public string IPDestination => Destination?.Ip;

        public override string ToString()
        {
            return $"{Source}->{Destination} ({Data?.Length ?? 0} bytes)";
        }
    }
}
