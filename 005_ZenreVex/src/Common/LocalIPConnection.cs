using CalsaLiaLive.Traffic;

namespace ZenreVex.Common
{
    /// <summary>
    /// A TCP connection of this machine: its local and outer ends and the process that owns it.
    /// </summary>
    public class LocalIPConnection
    {
        public IpAddressPort LocalAddress;
        public IpAddressPort OuterAddress;
        public int ProcessId;

        /// <summary>
        /// True when this connection runs from the given local end to the given outer end, so
        /// passing another connection's ends swapped finds its peer.
        /// </summary>
        public bool Connects(IpAddressPort localAddress, IpAddressPort outerAddress)
        {
            return Equals(LocalAddress, localAddress) && Equals(OuterAddress, outerAddress);
        }

        public override string ToString()
        {
            return $"{LocalAddress}->{OuterAddress} (process {ProcessId})";
        }
    }
}
