/*
 * XAML half of the image selection control; the constructor loads its layout.
 */
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public partial class ImageSelectionDialogView : UserControl
    {
        public ImageSelectionDialogView()
        {
            InitializeComponent();
        }
    }
}
