using System.Windows.Controls;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Interaction logic for HandHistoryDialogView.xaml
    /// </summary>
    public partial class HandHistoryDialogView : UserControl
    {
        /// <summary>
        /// Only loads the markup; no dialog logic lives here.
        /// </summary>
        public HandHistoryDialogView()
        {
            InitializeComponent();
        }
    }
}
