using System;
using ProtoBuf;

namespace CalsaLiaLive.Traffic
{
    /// <summary>
    /// One end of a TCP connection: an IP address in text form and a port. Equal ends compare
    /// equal.
    /// </summary>
    [ProtoContract]
    public class IpAddressPort : IEquatable<IpAddressPort>
    {
        [ProtoMember(1)]
        public string Ip;

        [ProtoMember(2)]
        public int Port;

        public IpAddressPort()
        {
        }

        public IpAddressPort(string ip, int port)
        {
            Ip = ip;
            Port = port;
        }

        public bool Equals(IpAddressPort other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return string.Equals(Ip, other.Ip) && Port == other.Port;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IpAddressPort);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((Ip != null ? Ip.GetHashCode() : 0) * 397) ^ Port;
            }
        }

        public override string ToString()
        {
            return $"{Ip}:{Port}";
        }
    }
}
