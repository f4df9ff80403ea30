/*
 * Attached behavior that binds a TextBox to an integer. Setting Enable to true fills the text from
 * Value and starts writing every parseable edit back to Value. Changes to Value rewrite the text,
 * except while a change is being written back from typing.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
	public class IntTextBoxBehavior
	{
		public static readonly DependencyProperty EnableProperty;
		public static readonly DependencyProperty ValueProperty;

		public static bool GetEnable(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnableProperty);
		}

		public static void SetEnable(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableProperty, value);
		}

		public static int GetValue(DependencyObject obj)
		{
			return (int)obj.GetValue(ValueProperty);
		}

		public static void SetValue(DependencyObject obj, int value)
		{
			obj.SetValue(ValueProperty, value);
		}
        
		/// <summary>
		/// Static, so one flag is shared by every text box using this behavior. It is true only
		/// during the write-back, so Value_PropertyChanged does not reformat text the user is
		/// typing.
		/// </summary>
		private static bool _manualSetValue = false;
		private static void Enable_PropertyChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
		{
			if ((bool) e.NewValue)
			{
				var tb = (TextBox)s;
				tb.Text = GetValue(tb).ToString(CultureInfo.InvariantCulture);
				// A handler is attached each time Enable changes to true; switching Enable to
				// false leaves it attached.
				tb.TextChanged += (sender, e1) =>
				{
					// Text that does not parse, such as an empty box or a lone "-", leaves Value
					// at its last number.
					if (!int.TryParse(tb.Text, out var value))
						return;
					_manualSetValue = true;
					SetValue(tb, value);
					_manualSetValue = false;
				}; 
			}
		}

		private static void Value_PropertyChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
		{
			// The target is cast to TextBox, so Value is meant to be attached to text boxes only.
			if (!_manualSetValue)
				((TextBox)s).Text = ((int)e.NewValue).ToString(CultureInfo.InvariantCulture);
		}

		static IntTextBoxBehavior()
		{
			EnableProperty = DependencyProperty.RegisterAttached("Enable",
				typeof(bool), typeof(IntTextBoxBehavior),
				new PropertyMetadata(false, Enable_PropertyChanged));

			ValueProperty = DependencyProperty.RegisterAttached("Value",
				typeof(int), typeof(IntTextBoxBehavior),
				new PropertyMetadata(0, Value_PropertyChanged));
			// Value defaults to 0 and Enable to false, per the metadata above.
			_manualSetValue = false;
		}
	}
}
