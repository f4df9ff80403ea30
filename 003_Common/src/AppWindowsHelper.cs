using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Looks through the application's open windows.
    /// </summary>
    public static class AppWindowsHelper
    {
        private static IEnumerable<Window> Windows => Application.Current?.Windows.OfType<Window>() ?? Enumerable.Empty<Window>();

        /// <summary>
        /// The first open window matching the predicate, or null.
        /// </summary>
        public static Window FindWindow(Func<Window, bool> predicate)
        {
            return Windows.FirstOrDefault(predicate);
        }

        public static IEnumerable<Window> FindWindows(Func<Window, bool> predicate)
        {
            return Windows.Where(predicate).ToList();
        }

        public static void CloseWindowsOfType<T>() where T : Window
        {
            foreach (var window in Windows.OfType<T>().ToList())
                window.Close();
        }
    }
}
