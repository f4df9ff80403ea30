using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using CalsaLiaLive.Traffic;

namespace ZenreVex.Common
{
    /// <summary>
    /// Reads the IPv4 TCP connection table of this machine with the owning process of each
    /// connection (Windows IP helper API).
    /// </summary>
    public class LocalConnectionsProvider
    {
        private const int AF_INET = 2;
        private const int TCP_TABLE_OWNER_PID_ALL = 5;
        private const uint ERROR_INSUFFICIENT_BUFFER = 122;

        public List<LocalIPConnection> GetLocalConnectionsList()
        {
            int size = 0;
            uint status = GetExtendedTcpTable(IntPtr.Zero, ref size, false, AF_INET, TCP_TABLE_OWNER_PID_ALL, 0);
            if (status != 0 && status != ERROR_INSUFFICIENT_BUFFER)
                throw new Win32Exception((int)status);

            IntPtr table = Marshal.AllocHGlobal(size);
            try
            {
                status = GetExtendedTcpTable(table, ref size, false, AF_INET, TCP_TABLE_OWNER_PID_ALL, 0);
                if (status != 0)
                    throw new Win32Exception((int)status);

                int count = Marshal.ReadInt32(table);
                int rowSize = Marshal.SizeOf(typeof(MIB_TCPROW_OWNER_PID));
                IntPtr row = table + 4;
                var result = new List<LocalIPConnection>(count);
                for (int i = 0; i < count; i++, row += rowSize)
                {
                    var tcpRow = (MIB_TCPROW_OWNER_PID)Marshal.PtrToStructure(row, typeof(MIB_TCPROW_OWNER_PID));
                    result.Add(new LocalIPConnection
                    {
                        LocalAddress = new IpAddressPort(new IPAddress(tcpRow.localAddr).ToString(), ToPort(tcpRow.localPort)),
                        OuterAddress = new IpAddressPort(new IPAddress(tcpRow.remoteAddr).ToString(), ToPort(tcpRow.remotePort)),
                        ProcessId = (int)tcpRow.owningPid
                    });
                }
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(table);
            }
        }

        /// <summary>
        /// The table keeps ports in network byte order in the low two bytes.
        /// </summary>
        private static int ToPort(uint port)
        {
            return (int)(((port & 0xff) << 8) | ((port >> 8) & 0xff));
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MIB_TCPROW_OWNER_PID
        {
            public uint state;
            public uint localAddr;
            public uint localPort;
            public uint remoteAddr;
            public uint remotePort;
            public uint owningPid;
        }

        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern uint GetExtendedTcpTable(IntPtr pTcpTable, ref int dwOutBufLen, bool sort, int ipVersion, int tblClass, uint reserved);
    }
}
