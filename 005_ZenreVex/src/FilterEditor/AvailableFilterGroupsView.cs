using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// List of all filter groups, several of which can be selected; SelectedItems holds the chosen
    /// FilterGroupViewModels, as SelectedFilterGroupsViewModel.AddItemsCommand takes them.
    /// </summary>
    public class AvailableFilterGroupsView : ListBox
    {
        public AvailableFilterGroupsView()
        {
            SelectionMode = SelectionMode.Extended;
            DisplayMemberPath = "Model.Name";
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Filled when shown, so the list reflects the groups saved at that moment.
            ItemsSource = new AvailableFilterGroupsViewModel().Items;
        }
    }
}
