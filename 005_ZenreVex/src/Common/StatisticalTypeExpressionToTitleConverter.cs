/*
 * Turns a value into a "Create" title using a localized resource string chosen by the name of the
 * value's generic type argument.
 */
using System;
using System.Globalization;
using System.Reflection;
using ZenreVex.Properties;

namespace Common
{
	class StatisticalTypeExpressionToTitleConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;

			// For a value whose first generic argument is named Foo, the result is the Create
			// text, a space, then the static Foo property of the resource class. The value's type
			// must be generic, and the resource class must have a property with that name.
			return ZenreVex.Properties.Common.Create + " " + typeof(ZenreVex.Properties.Common).GetProperty(value.GetType().GetGenericArguments()[0].Name).GetValue(null);
		}
	}
}
