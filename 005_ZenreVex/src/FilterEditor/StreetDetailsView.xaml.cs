using System.Windows.Controls;
using Common;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Interaction logic for StreetDetailsView.xaml
    /// </summary>
    public partial class StreetDetailsView : UserControl
    {
        public StreetDetailsView()
        {
            InitializeComponent();
        }
    }
}
