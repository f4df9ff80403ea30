/*
 * A control with no content of its own that exposes a Title string and a RangeViewModel as
 * dependency properties, both null by default, for its template to bind and display.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class TitledRangeView : Control
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string),
                                        typeof(TitledRangeView),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Typed as RangeViewModel, so a value of any other type cannot be assigned to it.
        /// </summary>
        public static readonly DependencyProperty RangeProperty =
            DependencyProperty.Register("Range", typeof(RangeViewModel),
                                        typeof(TitledRangeView),
                                        new PropertyMetadata(null));

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public RangeViewModel Range
        {
            get => (RangeViewModel) GetValue(RangeProperty);
            set => SetValue(RangeProperty, value);
        }
    }
}
