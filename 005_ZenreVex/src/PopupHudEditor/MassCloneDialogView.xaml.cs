using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for MassCloneDialogView.xaml; its DataContext is a MassCloneDialogViewModel.
    /// </summary>
    public partial class MassCloneDialogView : UserControl
    {
        public MassCloneDialogView()
        {
            InitializeComponent();
        }
    }
}
