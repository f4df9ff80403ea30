/*
 * Base for value converters that can be written directly in XAML as markup extensions.
 * ProvideValue returns the instance itself, so each markup use creates its own converter without a
 * resource declaration. Subclasses must implement Convert.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using System.Runtime.CompilerServices;

namespace Common
{
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public abstract class MarkupConverter : MarkupExtension, IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public abstract object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any converter that does not override this throws when a two-way binding writes back.
            throw new NotSupportedException();
        }
    }
}
