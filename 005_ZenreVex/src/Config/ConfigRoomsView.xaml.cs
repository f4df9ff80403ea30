using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigRoomsView.xaml
    /// </summary>
    public partial class ConfigRoomsView : UserControl
    {
    }
}
