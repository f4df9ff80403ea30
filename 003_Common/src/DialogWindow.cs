using System.Windows;
using System.Windows.Controls;

namespace Common
{
    /// <summary>
    /// A modal window with a message on top, the given content below it and OK/Cancel buttons at
    /// the bottom. OK closes it with DialogResult true, Cancel (or Esc) with false. Both buttons
    /// start hidden.
    /// </summary>
    public class DialogWindow : Window
    {
        private readonly TextBlock _message;
        private readonly ContentControl _content;
        private readonly Button _ok;
        private readonly Button _cancel;

        public DialogWindow()
        {
            Title = "CalsaLia";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            _message = new TextBlock { TextWrapping = TextWrapping.Wrap, MaxWidth = 600, Margin = new Thickness(0, 0, 0, 8), Visibility = Visibility.Collapsed };
            _content = new ContentControl();
            _ok = new Button { Content = "OK", MinWidth = 80, IsDefault = true, Visibility = Visibility.Collapsed };
            _cancel = new Button { Content = "Cancel", MinWidth = 80, Margin = new Thickness(8, 0, 0, 0), IsCancel = true, Visibility = Visibility.Collapsed };
            _ok.Click += (s, e) => DialogResult = true;

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            buttons.Children.Add(_ok);
            buttons.Children.Add(_cancel);

            var panel = new DockPanel { Margin = new Thickness(12) };
            DockPanel.SetDock(_message, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(_message);
            panel.Children.Add(buttons);
            panel.Children.Add(_content);
            base.Content = panel;
        }

        public string Message
        {
            get => _message.Text;
            set
            {
                _message.Text = value;
                _message.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public bool ShowOk
        {
            get => _ok.Visibility == Visibility.Visible;
            set => _ok.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        public bool ShowCancel
        {
            get => _cancel.Visibility == Visibility.Visible;
            set => _cancel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// What is shown between the message and the buttons.
        /// </summary>
        public new object Content
        {
            get => _content.Content;
            set => _content.Content = value;
        }
    }
}
