namespace ZenreVex.DataView
{
    using System.Windows;

    using ZenreVex.Common;

    /// <summary>
    /// Interaction logic for PopupWithDescriptionWindow.xaml
    /// </summary>
    public partial class PopupWithDescriptionWindow
    {
        /// <summary>
        /// Defaults to true, so the description pane shows until a value is set.
        /// </summary>
        public static readonly DependencyProperty IsDescriptionVisibleProperty = DependencyProperty.Register(
            "IsDescriptionVisible", typeof(bool), typeof(PopupWithDescriptionWindow), new PropertyMetadata(true));

        public bool IsDescriptionVisible
        {
            get => (bool)GetValue(IsDescriptionVisibleProperty);
            set => SetValue(IsDescriptionVisibleProperty, value);
        }

        /// <summary>
        /// Both toggles store the choice in the shared popup config and pin the window, so it stays
        /// open after the click.
        /// </summary>
        private void ShowDescription_OnClick(object sender, RoutedEventArgs e)
        {
            IsDescriptionVisible = true;
            ConfigPopupsOnStats.I.IsDescriptionVisible = true;
            ConfigPopupsOnStats.I.Save();
            PinableWindowHelper.SetIsPinned(this, true);
        }

        private void HideDescription_OnClick(object sender, RoutedEventArgs e)
        {
            IsDescriptionVisible = false;
            ConfigPopupsOnStats.I.IsDescriptionVisible = false;
            ConfigPopupsOnStats.I.Save();
            PinableWindowHelper.SetIsPinned(this, true);
        }
    }
}
