/*
 * Code-behind for a user control; its constructor only loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigHudGeneralView.xaml
    /// </summary>
    public partial class ConfigHudGeneralView : UserControl
    {
        public ConfigHudGeneralView()
        {
            InitializeComponent();
        }
    }
}
