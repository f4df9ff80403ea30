/*
 * A button that uploads the hand's history text through HandPostService and opens the link it
 * returns. The IsPosting setter owns the button's look: true swaps in a spinning ring at the
 * current size, and false rebuilds the icon-and-caption label. GetLinkExecute sets IsPosting to
 * true before the awaited post and back to false after it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common;
using ZenreVex.Common;
using ObteTia;
using Common.Helpers;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    public class HandPlotLinkButton : System.Windows.Controls.Button
    {
        private readonly HandPlotInfo _hand;
        private Thickness _margin;
        private bool _isPosting;

        public HandPlotLinkButton(HandPlotInfo hand)
        {
            _hand = hand;
            // Runs the false branch once so the button starts with its icon and caption; _margin
            // is still default here, so Padding is left as it is.
            IsPosting = false;
            Click += (s, e) => GetLinkExecute();
        }
        public bool IsPosting
        {
            get => _isPosting;
            set
            {
                _isPosting = value;

                if (value)
                {
                    _margin = Padding;
                    // Pins the size to what is rendered now so the 16-pixel ring does not shrink
                    // the button; the false branch sets NaN to return to automatic sizing.
                    Width = ActualWidth;
                    Height = ActualHeight;
                    Content = new ProgressRing { IsActive = true,
                        Width = 16, Height = 16,
                        Foreground = Brushes.Black,
                        Padding = new Thickness(0)
                    };
                    return;
                }

                if (!_margin.IsDefault()) Padding = _margin;
                Width = double.NaN;
                Height = double.NaN;
                Content = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal }
                    .WithChildren(new Image
                    {
                        Source = new BitmapImage(new System.Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/HandView/link-ico.png")),
                        Width = 15,
                        Height = 15
                    }.AlignLeftCenter(),
                        new TextBlock()
                        {
                            Foreground = Brushes.Black,
                            FontSize = HandPlotView.ButtonsFont.FontSize,
                            Text = PropertiesHelper<ZenreVex.Properties.Common>.GetValue("GetLink").ToUpper()
                        }.WithMargin(8,0,0,0).AlignLeftCenter());
                    
            }
        }
        public async void GetLinkExecute()
        {
            this.IsPosting = true;
            string url = await HandPostService.Post(_hand.HandHistory);
            // An empty or whitespace link opens nothing, but the ring is still cleared below.
            if (!string.IsNullOrWhiteSpace(url))
                UrlHelper.OpenUrl(url);
            this.IsPosting = false;
        }
    }
}
