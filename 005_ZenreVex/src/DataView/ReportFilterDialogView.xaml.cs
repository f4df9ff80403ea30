using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Логика взаимодействия для ReportFilterDialogView.xaml
    /// </summary>
    public partial class ReportFilterDialogView : UserControl
    {
    }
}
