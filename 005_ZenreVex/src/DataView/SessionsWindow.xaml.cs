using System;
using ObteTia;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The sessions window: the player choice, the cash/tournament switch, the sessions list and
    /// the win graph of the selected session.
    /// </summary>
    public partial class SessionsWindow : MaterialWindow
    {
        public SessionsWindow() : this(new SessionsWindowViewModel())
        {
        }

        public SessionsWindow(SessionsWindowViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        public SessionsWindowViewModel ViewModel => (SessionsWindowViewModel)DataContext;

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            ViewModel?.Dispose();
        }
    }
}
