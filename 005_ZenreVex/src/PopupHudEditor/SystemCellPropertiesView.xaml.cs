/*
 * Code-behind for the system cell properties view; it only loads its XAML.
 */
using System.Windows.Controls;
namespace ZenreVex.PopupHudEditor
{
    public partial class SystemCellPropertiesView : UserControl
    {
        public SystemCellPropertiesView()
        {
            InitializeComponent();
        }
    }
}
