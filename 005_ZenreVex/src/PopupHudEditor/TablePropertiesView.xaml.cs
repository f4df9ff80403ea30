using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for TablePropertiesView.xaml
    /// </summary>
    public partial class TablePropertiesView : UserControl
    {
        /// <summary>
        /// Builds the view from TablePropertiesView.xaml; the XAML declares no elements or named
        /// fields.
        /// </summary>
        public TablePropertiesView()
        {
            InitializeComponent();
        }
    }
}
