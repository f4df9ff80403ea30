/*
 * Supplies the server address from the first non-blank line of servers.txt, parsed once and cached
 * in a static field that the setter can replace.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ClientServerCommon;

namespace ZenreVex
{
    public class ServersProvider
    {
        public static ServerInfo _serverInfo;
    
        public static ServerInfo ServerInfo {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_serverInfo == null)
                {
                    // First throws if the file holds no non-blank line.
                    _serverInfo = ServerInfo.Parse(File.ReadAllLines("servers.txt").First(x => !String.IsNullOrWhiteSpace(x)));
                }
                return _serverInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _serverInfo = value; }
        }
    }
}
