/*
 * Freezable subclass that holds one arbitrary object in the Data dependency property, null by
 * default; CreateInstanceCore supplies fresh instances as Freezable requires.
 */
using System.Windows;

namespace Common
{
    public class BindingProxy: Freezable
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        protected override Freezable CreateInstanceCore() => new BindingProxy();


        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
