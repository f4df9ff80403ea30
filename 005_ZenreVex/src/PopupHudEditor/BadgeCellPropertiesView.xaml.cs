/*
 * Code-behind for the badge cell properties view; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class BadgeCellPropertiesView : UserControl
    {
        public BadgeCellPropertiesView()
        {
            InitializeComponent();
        }
    }
}
