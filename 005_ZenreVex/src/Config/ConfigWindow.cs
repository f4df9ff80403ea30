using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// The settings window: the settings pages (ConfigView over a new ConfigViewModel) with Save and
    /// Close buttons. Closing without Save leaves the saved settings as they were.
    /// </summary>
    public class ConfigWindow : Window
    {
        public ConfigWindow()
        {
            Title = "Settings";
            Width = 1000;
            Height = 720;
            ViewModel = new ConfigViewModel();

            var saveButton = new Button { Content = "Save", MinWidth = 90, Margin = new Thickness(0, 0, 8, 0), IsDefault = true };
            saveButton.Click += (s, e) =>
            {
                ViewModel.Save();
                Close();
            };
            var closeButton = new Button { Content = "Close", MinWidth = 90, IsCancel = true };
            closeButton.Click += (s, e) => Close();

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8) };
            buttons.Children.Add(saveButton);
            buttons.Children.Add(closeButton);
            DockPanel.SetDock(buttons, Dock.Bottom);

            var root = new DockPanel();
            root.Children.Add(buttons);
            root.Children.Add(new ConfigView { DataContext = ViewModel });
            Content = root;
        }

        public ConfigViewModel ViewModel { get; }
    }
}
