/*
 * Declares the user32 pieces needed to register and create a native window: the extended-style
 * flags, the WNDCLASSEX layout and P/Invoke signatures for RegisterClassEx, CreateWindowEx and
 * DefWindowProc. CreateWindow hands the work to a CustomWindow built from the class name, title
 * and parent handle, keeps that instance in a static field and returns IntPtr.Zero. The private
 * RegisterClassEx overload fills a WNDCLASSEX with its size, class name and module instance before
 * passing it to the native call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;

namespace ZenreVex.Hud.Helpers
{
    /// <summary>
    /// Import User32.dll for window creation
    /// </summary>
    public partial class CreateWindowExHelper
    {
        /// <summary>
        /// Windows style extensions
        /// </summary>
        [Flags]
        public enum WindowStylesEx : uint
        {
            /// <summary>
            /// Flag values are combined with bitwise OR; WS_EX_LEFT, WS_EX_LTRREADING and
            /// WS_EX_RIGHTSCROLLBAR are 0, so OR-ing them in changes nothing and testing for them
            /// with HasFlag is always true.
            /// </summary>
            WS_EX_ACCEPTFILES = 0x00000010,
            WS_EX_APPWINDOW = 0x00040000,
            WS_EX_CLIENTEDGE = 0x00000200,
            WS_EX_COMPOSITED = 0x02000000,
            WS_EX_CONTEXTHELP = 0x00000400,
            WS_EX_CONTROLPARENT = 0x00010000,
            WS_EX_DLGMODALFRAME = 0x00000001,
            WS_EX_LAYERED = 0x00080000,
            WS_EX_LAYOUTRTL = 0x00400000,
            WS_EX_LEFT = 0x00000000,
            WS_EX_LEFTSCROLLBAR = 0x00004000,
            WS_EX_LTRREADING = 0x00000000,
            WS_EX_MDICHILD = 0x00000040,
            WS_EX_NOACTIVATE = 0x08000000,
            WS_EX_NOINHERITLAYOUT = 0x00100000,
            WS_EX_NOPARENTNOTIFY = 0x00000004,
            /// <summary>
            /// Composite: 0x300 is WS_EX_WINDOWEDGE 0x100 OR WS_EX_CLIENTEDGE 0x200.
            /// </summary>
            WS_EX_OVERLAPPEDWINDOW = 0x00000300,
            /// <summary>
            /// Composite: 0x188 is WS_EX_WINDOWEDGE 0x100 OR WS_EX_TOOLWINDOW 0x80 OR WS_EX_TOPMOST
            /// 0x8.
            /// </summary>
            WS_EX_PALETTEWINDOW = 0x00000188,
            WS_EX_RIGHT = 0x00001000,
            WS_EX_RIGHTSCROLLBAR = 0x00000000,
            WS_EX_RTLREADING = 0x00002000,
            WS_EX_STATICEDGE = 0x00020000,
            WS_EX_TOOLWINDOW = 0x00000080,
            WS_EX_TOPMOST = 0x00000008,
            WS_EX_TRANSPARENT = 0x00000020,
            WS_EX_WINDOWEDGE = 0x00000100,
        }

        /// <summary>
        /// Window class
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct WNDCLASSEX
        {
            /// <summary>
            /// Marshalled as an unsigned 32-bit value; Win32 needs cbSize set to the structure size
            /// before the struct is passed to RegisterClassEx.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int cbSize;

            [MarshalAs(UnmanagedType.U4)]
            public int style;
            public IntPtr lpfnWndProc;
            public int cbClsExtra;
            public int cbWndExtra;
            public IntPtr hInstance;
            public IntPtr hIcon;
            public IntPtr hCursor;
            public IntPtr hbrBackground;
            /// <summary>
            /// LPStr sends these names as ANSI strings, matching the DllImports that keep the
            /// default ANSI CharSet.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpszMenuName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpszClassName;
            public IntPtr hIconSm;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static WNDCLASSEX Build()
            {
                var o = new WNDCLASSEX();
                // Marshal.SizeOf returns the unmanaged layout size, which is what cbSize must
                // hold, not the managed object size.
                o.cbSize = Marshal.SizeOf(typeof(WNDCLASSEX));

                return o;
            }
        }

        /// <summary>
        /// Window
        /// </summary>
        private static CustomWindow _window;

        /// <summary>
        /// The new CustomWindow is kept in the static _window, so it stays referenced; each call
        /// replaces the previous one. Callers get IntPtr.Zero, not a handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPtr CreateWindow
        (
            string title,
            string windowClass,
            IntPtr parentHwnd,
            Rect area
        )
        {
            _window = new CustomWindow(windowClass, title, parentHwnd);
            return IntPtr.Zero;
        }

        [DllImport("user32.dll", EntryPoint = "DefWindowProc")]
        private static extern IntPtr DefWindowProc(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// RegisterClassEx returns a 16-bit class atom, hence the U2 marshalling; 0 means
        /// registration failed.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterClassEx")]
        [return: MarshalAs(UnmanagedType.U2)]
        private static extern short RegisterClassEx([In] ref WNDCLASSEX lpWndClass);

        /// <summary>
        /// SetLastError lets callers read the Win32 error with Marshal.GetLastWin32Error after a
        /// zero handle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CreateWindowEx", SetLastError = true)]
        private static extern IntPtr CreateWindowEx
        (
           WindowStylesEx dwExStyle,
           [MarshalAs(UnmanagedType.LPStr)] string lpClassName,
           [MarshalAs(UnmanagedType.LPStr)] string lpWindowName,
           PopupWindowStyles dwStyle,
           int x,
           int y,
           int nWidth,
           int nHeight,
           IntPtr hWndParent,
           IntPtr hMenu,
           IntPtr hInstance,
           IntPtr lpParam
        );

        /// <summary>
        /// Only size, class name and hInstance are set; every other field, including lpfnWndProc,
        /// stays zero. hInstance comes from the module holding this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static short RegisterClassEx(string className)
        {
            var wndClass = default(WNDCLASSEX);
            wndClass.cbSize = Marshal.SizeOf(typeof(WNDCLASSEX));
            wndClass.lpszClassName = className;
            wndClass.hInstance = Marshal.GetHINSTANCE(typeof(CreateWindowExHelper).Module);

            var registeredClass = wndClass;
            return RegisterClassEx(ref registeredClass);
        }

        /// <summary>
        /// Matches the WPF HwndSourceHook signature; it returns zero and leaves handled false, so
        /// messages pass on to other handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }
    }
}
