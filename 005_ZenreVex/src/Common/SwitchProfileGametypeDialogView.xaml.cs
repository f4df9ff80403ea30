/*
 * Code-behind for a XAML-defined user control; the constructor only loads its markup.
 */
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public partial class SwitchProfileGametypeDialogView : UserControl
    {
        public SwitchProfileGametypeDialogView()
        {
            InitializeComponent();
        }
    }
}
