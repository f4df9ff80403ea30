using System;
using System.Linq;
using System.Windows;

namespace ZenreVex.Common
{
    public static class OpenWindowHelper
    {
        /// <summary>
        /// Brings an open window of type T to the front, or creates one with createWindow and shows
        /// it; either way the window is returned.
        /// </summary>
        public static T OpenWindowOrActivate<T>(Func<T> createWindow) where T : Window
        {
            var window = Application.Current?.Windows.OfType<T>().FirstOrDefault();

            if (window == null)
            {
                window = createWindow();
                window.Show();
            }
            else if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            window.Activate();
            return window;
        }
    }
}
