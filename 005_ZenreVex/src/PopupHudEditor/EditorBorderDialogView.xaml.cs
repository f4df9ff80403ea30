/*
 * Code-behind for the border dialog view; the constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for EditorBorderDialogView.xaml
    /// </summary>
    public partial class EditorBorderDialogView : UserControl
    {
        public EditorBorderDialogView()
        {
            InitializeComponent();
        }
    }
}
