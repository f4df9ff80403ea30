using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Shows its content after the view model behind it has loaded; loading starts the first time
    /// the control is shown.
    /// </summary>
    public class LoadingControl : ContentControl
    {
        private bool _isLoadStarted;

        public LoadingControl()
        {
            Loaded += OnLoaded;
        }

        public IRequireLoad IRequireLoad { get; set; }

        public bool IsLoading { get; private set; }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_isLoadStarted || IRequireLoad == null)
                return;

            _isLoadStarted = true;
            IsLoading = true;
            await IRequireLoad.LoadAsync();
            IsLoading = false;
        }
    }
}
