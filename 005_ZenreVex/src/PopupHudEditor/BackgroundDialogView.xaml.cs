using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for BackgroundDialogView.xaml
    /// </summary>
    public partial class BackgroundDialogView : UserControl
    {
        /// <summary>
        /// Builds the view from BackgroundDialogView.xaml; the XAML declares no elements or named
        /// fields.
        /// </summary>
        public BackgroundDialogView()
        {
            InitializeComponent();
        }
    }
}
