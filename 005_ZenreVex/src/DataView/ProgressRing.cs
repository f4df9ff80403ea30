using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Indeterminate progress indicator, shown only while IsActive is true.
    /// </summary>
    public class ProgressRing : ProgressBar
    {
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(nameof(IsActive),
            typeof(bool), typeof(ProgressRing), new PropertyMetadata(false, (d, e) => ((ProgressRing)d).OnIsActiveChanged()));

        public ProgressRing()
        {
            IsIndeterminate = true;
            Visibility = Visibility.Collapsed;
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        private void OnIsActiveChanged()
        {
            Visibility = IsActive ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
