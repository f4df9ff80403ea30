/*
 * Maps any non-null value to Visible and null to Hidden, which still reserves the element's layout
 * space.
 */
using System;
using System.Globalization;
using System.Windows;
using Common;
using ObteTia;

namespace ZenreVex.Common
{
	public class NullToHiddenConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value != null ? Visibility.Visible : Visibility.Hidden;
		}
	}
}
