/*
 * A content control that adds a bindable Title string, null by default, next to its content; it
 * draws nothing itself, so the title appears only as its template or style shows it.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class TitledCard : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string),
                                        typeof(TitledCard),
                                        new PropertyMetadata(null));

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
    }
}
