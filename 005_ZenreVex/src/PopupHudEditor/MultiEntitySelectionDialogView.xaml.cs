/*
 * Drives a dropdown. Checking ToggleButton opens Popup and checks its in-menu twin, and
 * Popup_Opened then unchecks the outer button. Unchecking the inner toggle, or a mouse event on
 * the menu button, closes the popup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    public partial class MultiEntitySelectionDialogView : UserControl
    {
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            // Matches the menu's name box to the outer box's rendered width.
            tbProfileNameInMenu.Width = tbProfileName.ActualWidth;
            Popup.IsOpen = true;
            ToggleButtonInMenu.IsChecked = true;
        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void ToggleButtonInMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            ToggleButton.IsChecked = false;
            Popup.IsOpen = false;       // if user didn't select new profile from opened menu - close it
        }

        private void MenuButton_Unchecked(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Popup.IsOpen = false;
        }

        private void Popup_Opened(object sender, System.EventArgs e)
        {
            ToggleButton.IsChecked = false;
        }
    }
}
