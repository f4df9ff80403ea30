/*
 * Code-behind for the expression stat cell properties view; its constructor only loads the
 * XAML-defined content.
 */
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class ExpressionStatCellPropertiesView : UserControl
    {
        public ExpressionStatCellPropertiesView()
        {
            InitializeComponent();
        }
    }
}
