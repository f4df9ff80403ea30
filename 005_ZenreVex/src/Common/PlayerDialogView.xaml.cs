using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Whose statistics a window shows (a PlayerDialogViewModel): Choose player, and a drop-down
    /// of the aliases, the recently chosen players and Edit aliases.
    /// </summary>
    public partial class PlayerDialogView : UserControl
    {
        public PlayerDialogView()
        {
            InitializeComponent();
        }
    }
}
