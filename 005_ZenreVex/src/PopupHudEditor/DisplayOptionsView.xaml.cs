/*
 * Code-behind for the display options view; its constructor only loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for DisplayOptionsView.xaml
    /// </summary>
    public partial class DisplayOptionsView : UserControl
    {
        public DisplayOptionsView()
        {
            InitializeComponent();
        }
    }
}
