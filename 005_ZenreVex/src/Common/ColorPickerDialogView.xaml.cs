/*
 * Code-behind for the colour picker dialog view; its constructor only loads the layout defined in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Interaction logic for ColorPickerDialogView.xaml
    /// </summary>
    public partial class ColorPickerDialogView : UserControl
    {
        public ColorPickerDialogView()
        {
            InitializeComponent();
        }
    }
}
