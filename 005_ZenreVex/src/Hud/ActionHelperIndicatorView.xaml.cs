using System.Windows.Controls;

// ReSharper disable once CheckNamespace
namespace ZenreVex.Hud
{
    /// <summary>
    /// Interaction logic for ActionHelperIndicatorView.xaml
    /// </summary>
    public partial class ActionHelperIndicatorView : UserControl
    {
        public ActionHelperIndicatorView()
        {
            InitializeComponent();
        }
    }
}
