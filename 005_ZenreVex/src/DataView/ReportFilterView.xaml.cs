using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Логика взаимодействия для ReportFilterView.xaml
    /// </summary>
    public partial class ReportFilterView : UserControl
    {
    }
}
