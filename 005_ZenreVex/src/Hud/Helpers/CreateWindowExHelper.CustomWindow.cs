using System;
using System.Runtime.InteropServices;

namespace ZenreVex.Hud.Helpers
{
    public partial class CreateWindowExHelper
    {
        /// <summary>
        /// A native window of its own window class, created hidden as a tool window owned by the
        /// parent window. Its messages go to DefWindowProc. Runs on Windows only.
        /// </summary>
        public class CustomWindow : IDisposable
        {
            private delegate IntPtr WndProcDelegate(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

            // Kept in a field so the delegate the native side calls is not collected.
            private readonly WndProcDelegate _wndProc;

            public IntPtr Hwnd { get; private set; }

            public CustomWindow(string className, string title, IntPtr parentHwnd)
            {
                _wndProc = (hWnd, msg, wParam, lParam) => DefWindowProc(hWnd, msg, wParam, lParam);

                var wndClass = WNDCLASSEX.Build();
                wndClass.lpszClassName = className;
                wndClass.hInstance = Marshal.GetHINSTANCE(typeof(CreateWindowExHelper).Module);
                wndClass.lpfnWndProc = Marshal.GetFunctionPointerForDelegate(_wndProc);
                // A second window of the same class finds the class registered already; the
                // failed registration is then harmless.
                RegisterClassEx(ref wndClass);

                Hwnd = CreateWindowEx(WindowStylesEx.WS_EX_TOOLWINDOW | WindowStylesEx.WS_EX_NOACTIVATE, className, title,
                    PopupWindowStyles.WS_POPUP, 0, 0, 0, 0, parentHwnd, IntPtr.Zero, wndClass.hInstance, IntPtr.Zero);
            }

            public void Dispose()
            {
                if (Hwnd != IntPtr.Zero)
                {
                    DestroyWindow(Hwnd);
                    Hwnd = IntPtr.Zero;
                }
            }

            [DllImport("user32.dll", SetLastError = true)]
            private static extern bool DestroyWindow(IntPtr hWnd);
        }
    }
}
