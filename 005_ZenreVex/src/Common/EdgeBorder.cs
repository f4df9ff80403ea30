/*
 * Content control with an IsLocked flag, false by default, and a purchase command that opens a
 * vendor page in the browser. The English page is used when the configured language is English,
 * and a localized page otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class EdgeBorder : ContentControl
    {
        public static readonly DependencyProperty IsLockedProperty =
            DependencyProperty.Register("IsLocked", typeof(bool), typeof(EdgeBorder), new PropertyMetadata(false));

        public bool IsLocked
        {
            get { return (bool)GetValue(IsLockedProperty); }
            set { SetValue(IsLockedProperty, value); }
        }

        /// <summary>
        /// Each read of the property builds a new RelayCommand.
        /// </summary>
        public ICommand PurchaseCommand => new RelayCommand(Purchase);

        private void Purchase()
        {
            WebBrowserHelper.OpenUrl(Config.ConfigLanguage.I.Language == Languages.English ? "http://www.vendor.example/processing?id=4" : "http://www.vendor.example/ru/processing?id=4", LogSessions.Main);
        }
    }
}
