using ZenreVex.Common;
using CalsaLia.PokerMasterCore;
using CalsaLiaLive.Traffic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterBodyDecryptor : IPokerMasterBodyDecryptor
    {
        private static bool _isAssemblyLoaded;

        public static object _lockObject = new object();

        /// <summary>
        /// The output buffer is twice the input length. resultLength goes in as that capacity and
        /// comes back as the bytes written. A nonzero status returns null.
        /// </summary>
        public byte[] Decrypt(byte[] body, byte[] key)
        {
            byte[] outDecrypted;

            this.LoadPmhlp();

            outDecrypted = new byte[body.Length * 2];

            int resultLength = body.Length * 2;

            // Every byte is complemented (0xff - x) into a new array before the call, leaving body
            // unchanged.
            if (PMDecrypt(body.Select(x => (byte)(0xff - x)).ToArray(), body.Length, key, outDecrypted, ref resultLength) == 0)
            {
                return new List<byte>(outDecrypted).Take(resultLength).ToArray();
            }

            return null;
        }

        /// <summary>
        /// Loads pmhlp.dll from the x64 or x86 folder matching the process bitness, so PMDecrypt
        /// binds to it by name. The lock keeps concurrent first calls from loading it twice.
        /// </summary>
        public void LoadPmhlp()
        {
            lock (_lockObject)
            {
                if (!_isAssemblyLoaded)
                {
                    string spath = $"{Environment.CurrentDirectory}\\{(Environment.Is64BitProcess ? "x64" : "x86")}\\pmhlp.dll";

                    // Missing system DLLs are only logged, and loading still goes ahead.
                    if (!File.Exists("C:\\Windows\\System32\\ws2_32.dll"))
                    {
                        LogSessions.PokerMaster.LogMessage("file C:\\Windows\\System32\\ws2_32.dll not found");
                    }

                    if (!File.Exists("C:\\Windows\\System32\\vcruntime140.dll"))
                    {
                        LogSessions.PokerMaster.LogMessage("file C:\\Windows\\System32\\vcruntime140.dll not found");
                    }

                    if (!File.Exists(spath))
                    {
                        throw new FileNotFoundException(spath);
                    }

                    // 514 is 0x0202, Winsock version 2.2. A failure or other version only logs a
                    // warning.
                    if (WSAStartup(514, out WSAData data) != 0 || data.wVersion != 514)
                    {
                        LogSessions.PokerMaster.LogWarning($"WSA startup version invalid \"{data.wVersion}\"");
                    }
                    else
                    {
                        LogSessions.PokerMaster.LogMessage($"WSA version {data.wVersion}");
                    }

                    // Throws with the Windows error code. The flag stays false, so the next call
                    // tries again.
                    if (LoadLibraryEx(spath, IntPtr.Zero, 0) == IntPtr.Zero)
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }

                    _isAssemblyLoaded = true;
                }
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryEx", SetLastError = true)]
        private static extern nint LoadLibraryEx(string lib, nint file, uint flags);

        [DllImport("pmhlp.dll", EntryPoint = "PMDecrypt", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int PMDecrypt(byte[] encryptedBytes, int encryptedBytesLengths, byte[] keyBytes, byte[] result, ref int resultLength);

        [DllImport("ws2_32.dll", EntryPoint = "WSAStartup", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int WSAStartup(short wVersionReqested, out WSAData wsaData);

        /// <summary>
        /// Field order and string sizes must match the native WSADATA layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct WSAData
        {
            internal short wVersion;

            internal short wHighVersion;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
            internal string szDescription;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
            internal string szSystemStatus;

            internal short iMaxSockets;

            internal short iMaxUdpDg;

            internal IntPtr lpVendorInfo;
        }
    }
}
