namespace ZenreVex.Config
{
    /// <summary>
    ///     Interaction logic for ConfigStreetGroupsView.xaml
    /// </summary>
    public partial class ConfigStreetGroupsView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Visual content comes entirely from the XAML.
        /// </summary>
        public ConfigStreetGroupsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The groups chosen in the list of all groups, as the streets' add commands take them.
        /// </summary>
        public System.Collections.IList SelectedGroups => AvailableFilterGroupsView.SelectedItems;
    }
}
