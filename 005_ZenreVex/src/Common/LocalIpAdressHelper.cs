using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace ZenreVex.Common
{
    /// <summary>
    /// Tells whether an address belongs to this machine: a loopback address or one of the
    /// addresses of its network interfaces.
    /// </summary>
    public class LocalIpAdressHelper
    {
        private HashSet<string> _localAddresses;

        public bool IsLocal(string ip)
        {
            if (!IPAddress.TryParse(ip, out IPAddress address))
                return false;
            if (IPAddress.IsLoopback(address))
                return true;
            return LocalAddresses.Contains(address.ToString());
        }

        /// <summary>
        /// Read once, on first use.
        /// </summary>
        private HashSet<string> LocalAddresses
        {
            get
            {
                if (_localAddresses == null)
                {
                    _localAddresses = new HashSet<string>(NetworkInterface.GetAllNetworkInterfaces()
                        .SelectMany(x => x.GetIPProperties().UnicastAddresses)
                        .Select(x => x.Address.ToString()));
                }
                return _localAddresses;
            }
        }
    }
}
