using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Win32 window lookups: finding a table window by its title, reading titles and client areas,
    /// and listing the windows of a process.
    /// </summary>
    public static class WinApiHelper
    {
        /// <summary>
        /// Native rectangle in device pixels: left, top, right, bottom.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(int dwThreadId, EnumWindowsProc lpfn, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "IsWindow")]
        private static extern bool IsWindowNative(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetClassName")]
        private static extern int GetClassNameNative(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);

        /// <summary>
        /// Error code left by the last native call on this thread that was declared with
        /// SetLastError = true.
        /// </summary>
        public static int GetLastError()
        {
            return Marshal.GetLastWin32Error();
        }

        public static Rect ToRect(RECT rect)
        {
            return new Rect(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
        }

        public static bool IsWindow(IntPtr hwnd)
        {
            return IsWindowNative(hwnd);
        }

        /// <summary>
        /// The window's title, or an empty string when it has none or the handle is dead.
        /// </summary>
        public static string GetWindowTitle(IntPtr hwnd)
        {
            var length = GetWindowTextLength(hwnd);
            if (length <= 0)
                return string.Empty;

            var sb = new StringBuilder(length + 1);
            GetWindowText(hwnd, sb, sb.Capacity);
            return sb.ToString();
        }

        private static string GetClassName(IntPtr hwnd)
        {
            var sb = new StringBuilder(256);
            GetClassNameNative(hwnd, sb, sb.Capacity);
            return sb.ToString();
        }

        /// <summary>
        /// The window's client area in screen coordinates, in DPI-independent units; null when the
        /// window cannot be read (for example it was closed).
        /// </summary>
        public static Rect? GetClientArea(IntPtr hwnd)
        {
            RECT client;
            if (!GetClientRect(hwnd, out client))
                return null;

            var origin = new POINT { X = client.Left, Y = client.Top };
            if (!ClientToScreen(hwnd, ref origin))
                return null;

            return ToRect(new RECT
            {
                Left = origin.X,
                Top = origin.Y,
                Right = origin.X + (client.Right - client.Left),
                Bottom = origin.Y + (client.Bottom - client.Top)
            }).InDpiPixels();
        }

        private static List<IntPtr> GetTopLevelWindows()
        {
            var result = new List<IntPtr>();
            EnumWindows((hwnd, _) =>
            {
                result.Add(hwnd);
                return true;
            }, IntPtr.Zero);
            return result;
        }

        private static List<IntPtr> GetChildWindows(IntPtr parent)
        {
            var result = new List<IntPtr>();
            EnumChildWindows(parent, (hwnd, _) =>
            {
                result.Add(hwnd);
                return true;
            }, IntPtr.Zero);
            return result;
        }

        private static bool IsMatch(IntPtr hwnd, Func<string, bool> isTitleMatch, string className)
        {
            if (className != null && GetClassName(hwnd) != className)
                return false;

            return isTitleMatch(GetWindowTitle(hwnd));
        }

        /// <summary>
        /// First visible top-level window whose title matches, optionally only of the given window
        /// class; IntPtr.Zero when none matches.
        /// </summary>
        public static IntPtr FindTable(Func<string, bool> isTitleMatch, string className = null)
        {
            return GetTopLevelWindows()
                .FirstOrDefault(x => IsWindowVisible(x) && IsMatch(x, isTitleMatch, className));
        }

        /// <summary>
        /// Like FindTable, but a table docked inside another visible window of the client is found
        /// too: the children of each visible top-level window are searched after it.
        /// </summary>
        public static IntPtr FindTablePacific(Func<string, bool> isTitleMatch, string className)
        {
            foreach (var hwnd in GetTopLevelWindows().Where(IsWindowVisible))
            {
                if (IsMatch(hwnd, isTitleMatch, className))
                    return hwnd;

                var child = GetChildWindows(hwnd).FirstOrDefault(x => IsMatch(x, isTitleMatch, className));
                if (child != IntPtr.Zero)
                    return child;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Ids of the running processes with the given name (no ".exe").
        /// </summary>
        public static IEnumerable<int> GetProcessIds(string processName)
        {
            return Process.GetProcessesByName(processName).Select(x => x.Id).ToList();
        }

        /// <summary>
        /// The top-level windows created by any thread of the process.
        /// </summary>
        public static IEnumerable<IntPtr> GetWindowsByProcess(int processId)
        {
            var result = new List<IntPtr>();
            foreach (ProcessThread thread in Process.GetProcessById(processId).Threads)
            {
                EnumThreadWindows(thread.Id, (hwnd, _) =>
                {
                    result.Add(hwnd);
                    return true;
                }, IntPtr.Zero);
            }
            return result;
        }
    }
}
