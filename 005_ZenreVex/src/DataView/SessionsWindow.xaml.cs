using System;
using ObteTia;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The sessions window: the player or alias choice, the date range, the cash/tournament switch,
    /// the sessions list, and the win graph and the hands of the selected session.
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
