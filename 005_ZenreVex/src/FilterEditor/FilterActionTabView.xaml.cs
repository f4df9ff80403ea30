using System.Windows.Controls;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Interaction logic for FilterActionTabView.xaml
    /// </summary>
    public partial class FilterActionTabView : UserControl
    {
        public FilterActionTabView()
        {
            InitializeComponent();
        }
    }
}
