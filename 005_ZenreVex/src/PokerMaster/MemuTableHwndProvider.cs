/*
 * Finds a window handle for an emulator process by following its local-to-local connections. For
 * each such connection the process holds, it looks up the matching connection owned by a different
 * process and returns that process's main window.
 */
using ZenreVex.Common;
using System;
using System.Diagnostics;
using System.Linq;

namespace ZenreVex.PokerMaster
{
    public class MemuTableHwndProvider : TableHwndProvider
    {
        /// <summary>
        /// Must be assigned before LoadItem runs, because the connection filter calls it for every
        /// connection of the process.
        /// </summary>
        public LocalIpAdressHelper _LocalIpAdressHelper;

        public override bool CanProvide(int processId)
        {
            return Process.GetProcessById(processId).ProcessName.ToLower().Contains("memu");
        }

        public override IntPtr LoadItem(int processId)
        {
            LocalConnectionsProvider connectionsProvider = new LocalConnectionsProvider();
            var connections = connectionsProvider.GetLocalConnectionsList();
            // local connections of the emulator process itself
            foreach (LocalIPConnection connection in connections.Where(x => x.ProcessId == processId &&
            x.LocalAddress.Port != 0 && x.OuterAddress.Port != 0 && _LocalIpAdressHelper.IsLocal(x.LocalAddress.Ip) && _LocalIpAdressHelper.IsLocal(x.OuterAddress.Ip)).ToList<LocalIPConnection>())
            {
                // the other end of the connection, owned by another process
                foreach (LocalIPConnection peer in connections.Where(x => x.Connects(connection.OuterAddress, connection.LocalAddress) && x.ProcessId != processId).ToList<LocalIPConnection>())
                {
                    // A peer without a main window gives a zero handle and is passed over, so the
                    // next peer or connection is tried.
                    var handle = Process.GetProcessById(peer.ProcessId).MainWindowHandle;
                    if (handle != IntPtr.Zero)
                        return handle;
                }
            }

            return IntPtr.Zero;
        }
    }
}
