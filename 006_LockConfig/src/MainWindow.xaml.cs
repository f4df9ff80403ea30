namespace LockConfig
{
    using System;
    using System.Globalization;
    using System.Windows;

    /// <summary>
    /// Takes the options of LockConfigHelper.LockConfig, which packs the config of the current
    /// folder into "Name[Id]", and shows what it locked or why it failed.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void LockButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var result = LockConfigHelper.LockConfig(new LockConfigOptions
                {
                    PackId = PackIdBox.Text,
                    PackName = PackNameBox.Text,
                    MaxBb = ParseLimit(MaxBbBox.Text),
                    MaxBuyIn = ParseLimit(MaxBuyInBox.Text),
                    HideHudsPopupsInEditor = HideHudsPopupsInEditorBox.IsChecked == true,
                    HideFiltersInEditor = HideFiltersInEditorBox.IsChecked == true,
                    HideDisplayOptionsInHudEditor = HideDisplayOptionsInHudEditorBox.IsChecked == true,
                    HideAutoDescriptions = HideAutoDescriptionsBox.IsChecked == true,
                    RemoveIfNotPurchased = RemoveIfNotPurchasedBox.IsChecked == true
                });

                ResultText.Text = $"Filters locked: {result.FiltersLocked}\nExpression stats locked: {result.ExpressionStatsLocked}\n" +
                                  $"HUD profiles locked: {result.HudProfilesLocked}\nPopup profiles locked: {result.PopupProfilesLocked}";
            }
            catch (Exception ex)
            {
                ResultText.Text = "Failed: " + ex.Message;
            }
        }

        /// <summary>
        /// An empty box means no limit.
        /// </summary>
        private static double? ParseLimit(string text)
        {
            return string.IsNullOrWhiteSpace(text) ? (double?)null : double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
