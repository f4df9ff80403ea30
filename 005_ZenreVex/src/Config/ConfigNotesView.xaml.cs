namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigNotesView.xaml
    /// </summary>
    public partial class ConfigNotesView
    {
        public ConfigNotesView()
        {
            InitializeComponent();
        }
    }
}
