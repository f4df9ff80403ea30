/*
 * Opens the marked hands window as a single instance. An already open window, found by its type,
 * is restored if minimized and brought to the front. Otherwise a new window is built with a fresh
 * view model, centred at the mouse and shown.
 */
using System.Windows;
using Common;

namespace ZenreVex.MarkedHands
{
    public class MarkedHandsService
    {
        public static void OpenMarkedHandsWindow()
        {
            var markedHandsWindow = AppWindowsHelper.FindWindow(x => x.GetType() == typeof(MarkedHandsWindow));

            if (markedHandsWindow != null)
            {
                if (markedHandsWindow.WindowState == WindowState.Minimized)
                {
                    markedHandsWindow.WindowState = WindowState.Normal;
                }
                    
                markedHandsWindow.Activate();

                return;
            }

            // Each new window gets its own view model, which loads the marked hands and subscribes
            // to events as it is constructed.
            markedHandsWindow = WindowPositionHelper.SetOpenInCenterMouse( new MarkedHandsWindow()
            {
                DataContext = new MarkedHandsWindowViewModel()
            } );

            markedHandsWindow.Show();
        }
    }
}
