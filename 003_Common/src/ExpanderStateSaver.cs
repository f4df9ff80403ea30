/*
 * Records an expander's open or closed state in the config object and saves it immediately
 * whenever the Collapsed or Expanded handler runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace Common
{
    public class ExpanderStateSaver
    {
        private readonly IExpanderStateConfig config;

        private void Collapsed(object sender, RoutedEventArgs e)
        {
            config.IsExpanded = false;
            config.Save();
        }

        private void Expanded(object sender, RoutedEventArgs e)
        {
            config.IsExpanded = true;
            config.Save();
        }
    }
}
