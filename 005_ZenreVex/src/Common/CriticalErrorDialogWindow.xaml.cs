/*
 * Code-behind for a MaterialWindow; its constructor only loads the XAML layout.
 */
using ObteTia;

namespace ZenreVex.Common
{
    public partial class CriticalErrorDialogWindow : MaterialWindow
    {
        public CriticalErrorDialogWindow()
        {
            InitializeComponent();
        }
    }
}
