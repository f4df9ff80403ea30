/*
 * Extends MenuItem with a HeaderContent dependency property that can hold any object and defaults
 * to null. It is separate from the inherited Header, and nothing in this class reads it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ObteTia.Controls
{
    public class HeaderedTopLevelMenuItem : MenuItem
    {
        public static readonly DependencyProperty HeaderContentProperty = DependencyProperty.Register("HeaderContent", typeof(object), typeof(HeaderedTopLevelMenuItem), new PropertyMetadata(null));

        public object HeaderContent
        {
            get { return GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }
    }
}
