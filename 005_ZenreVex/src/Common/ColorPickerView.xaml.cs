/*
 * Code-behind for the colour picker view, which adds a bindable IsHighLighted flag to the layout
 * defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public partial class ColorPickerView : UserControl
    {
        public ColorPickerView()
        {
            InitializeComponent();
        }

        public bool IsHighLighted
        {
            get { return (bool) GetValue(IsHighLightedProperty); }
            set { SetValue(IsHighLightedProperty, value); }
        }

        /// <summary>
        /// Registered with a default of false. The CLR wrapper reads and writes through GetValue
        /// and SetValue, so styles and bindings can set the value.
        /// </summary>
        public static readonly DependencyProperty IsHighLightedProperty =
            DependencyProperty.Register("IsHighLighted", typeof(bool), typeof(ColorPickerView),
                new PropertyMetadata(false));
    }
}
