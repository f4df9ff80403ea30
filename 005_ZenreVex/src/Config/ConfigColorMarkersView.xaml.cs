namespace ZenreVex.Config
{
    /// <summary>
    ///     Interaction logic for ConfigColorMarkersView.xaml
    /// </summary>
    public partial class ConfigColorMarkersView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// No code-behind logic; InitializeComponent loads the XAML.
        /// </summary>
        public ConfigColorMarkersView()
        {
            InitializeComponent();
        }
    }
}
