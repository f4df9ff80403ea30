/*
 * Code-behind of a WPF user control; its constructor only builds the element tree declared in the
 * paired XAML.
 */
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Логика взаимодействия для FilterCellPropertiesView.xaml
    /// </summary>
    public partial class FilterCellPropertiesView : UserControl
    {
        public FilterCellPropertiesView()
        {
            // Must run before any named element from the XAML is used, since those fields stay
            // null until then.
            InitializeComponent();
        }
    }
}
