using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ZenreVex.PokerMaster
{
    public static class ProcessExtensions
    {
        private const int ProcessCommandLineInformation = 60;

        /// <summary>
        /// The command line the process was started with, null when it can't be read (the
        /// process has exited or access is denied).
        /// </summary>
        public static string GetCommandLine(this Process process)
        {
            try
            {
                NtQueryInformationProcess(process.Handle, ProcessCommandLineInformation, IntPtr.Zero, 0, out int size);
                if (size <= 0)
                    return null;

                IntPtr buffer = Marshal.AllocHGlobal(size);
                try
                {
                    if (NtQueryInformationProcess(process.Handle, ProcessCommandLineInformation, buffer, size, out size) != 0)
                        return null;

                    // The buffer starts with a UNICODE_STRING: length in bytes, maximum length and
                    // a pointer to the characters.
                    int length = (ushort)Marshal.ReadInt16(buffer);
                    IntPtr chars = Marshal.ReadIntPtr(buffer, IntPtr.Size);
                    return Marshal.PtrToStringUni(chars, length / 2);
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        [DllImport("ntdll.dll")]
        private static extern int NtQueryInformationProcess(IntPtr processHandle, int processInformationClass, IntPtr processInformation, int processInformationLength, out int returnLength);
    }
}
