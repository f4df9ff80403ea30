/*
 * Code-behind of a WPF user control with no logic of its own; everything it shows comes from the
 * paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Логика взаимодействия для PostflopDiagramPropertiesView.xaml
    /// </summary>
    public partial class PostflopDiagramPropertiesView : UserControl
    {
        public PostflopDiagramPropertiesView()
        {
            InitializeComponent();
        }
    }
}
