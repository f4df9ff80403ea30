/*
 * Code-behind that loads the XAML-defined layout when the view is created.
 */
using System.Windows.Controls;
namespace ZenreVex.FilterEditor
{
    public partial class HandDetailsView: UserControl
    {
        public HandDetailsView()
        {
            InitializeComponent();
        }
    }
}
