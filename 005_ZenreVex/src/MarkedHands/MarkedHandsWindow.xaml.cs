using System.Windows;
using ObteTia;

namespace ZenreVex.MarkedHands
{
    /// <summary>
    /// Interaction logic for MarkedHandsWindow.xaml
    /// </summary>
    public partial class MarkedHandsWindow : MaterialWindow
    {
        /// <summary>
        /// MarkedHandsService creates this window and assigns its view model as DataContext.
        /// </summary>
        public MarkedHandsWindow()
        {
            InitializeComponent();
        }

    }
}
