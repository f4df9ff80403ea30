using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Логика взаимодействия для ReportHandDataFilterGeneralView.xaml
    /// </summary>
    public partial class ReportHandDataFilterGeneralView : UserControl
    {
    }
}
