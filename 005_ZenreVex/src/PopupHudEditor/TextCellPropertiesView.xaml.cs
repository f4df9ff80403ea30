/*
 * Code-behind for the text cell properties view; construction only loads its XAML content.
 */
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for TextCellPropertiesView.xaml
    /// </summary>
    public partial class TextCellPropertiesView : UserControl
    {
        public TextCellPropertiesView()
        {
            InitializeComponent();
        }
    }
}
