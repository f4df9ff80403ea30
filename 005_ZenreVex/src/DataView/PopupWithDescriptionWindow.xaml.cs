/*
 * Builds a borderless popup window showing a popup view with a show-description button and, beside
 * it, a description with a hide button. Whether the description shows is a dependency property
 * bound to the description border's visibility. It starts from the stats-popup config and is saved
 * back there on each button click.
 */
namespace ZenreVex.DataView
{
    using System.Windows;

    using global::Common;
    using ZenreVex.Common;

    /// <summary>
    /// Interaction logic for PopupWithDescriptionWindow.xaml
    /// </summary>
    public partial class PopupWithDescriptionWindow
    {
        public static readonly DependencyProperty IsDescriptionVisibleProperty = DependencyProperty.Register(
            "IsDescriptionVisible", typeof(bool), typeof(PopupWithDescriptionWindow), new PropertyMetadata(true));

        public bool IsDescriptionVisible
        {
            get => (bool)GetValue(IsDescriptionVisibleProperty);
            set => SetValue(IsDescriptionVisibleProperty, value);
        }

        /// <summary>
        /// The popup view with its show-description button, and beside it the description with its
        /// hide button; the description shows as it was last left.
        /// </summary>
        public PopupWithDescriptionWindow(FrameworkElement popupView, FrameworkElement descriptionView)
        {
            InitializeComponent();

            // The border's child from InitializeComponent is kept as the button and placed below
            // the given view in a new stack panel.
            var showButton = PopupViewBorder.Child;
            PopupViewBorder.Child = new System.Windows.Controls.StackPanel().WithChildren(popupView, showButton);

            var hideButton = DescriptionViewBorder.Child;
            DescriptionViewBorder.Child = new System.Windows.Controls.StackPanel().WithChildren(descriptionView, hideButton);
            // False collapses the whole description border, and with SizeToContent the window
            // shrinks to the popup view.
            DescriptionViewBorder.SetBinding(VisibilityProperty, new System.Windows.Data.Binding(nameof(IsDescriptionVisible))
            {
                Source = this,
                Converter = new System.Windows.Controls.BooleanToVisibilityConverter()
            });

            // A null description view keeps the description hidden whatever the saved setting.
            IsDescriptionVisible = ConfigPopupsOnStats.I.IsDescriptionVisible && descriptionView != null;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStyle = WindowStyle.None;
        }

        /// <summary>
        /// Both buttons save the choice so the next popup opens the same way, and pin this window.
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
