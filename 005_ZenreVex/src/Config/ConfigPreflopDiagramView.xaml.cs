/*
 * Code-behind for the preflop diagram user control; its constructor only loads the XAML-defined
 * layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigPreflopDiagramView.xaml
    /// </summary>
    public partial class ConfigPreflopDiagramView : UserControl
    {
        public ConfigPreflopDiagramView()
        {
            InitializeComponent();
        }
    }
}
