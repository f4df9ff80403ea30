/*
 * Keeps a double attached Value and a TextBox's text in step, showing infinities and the double
 * extremes as ∞ and -∞. Enabling fills the text from Value and hooks TextChanged, so typed numbers
 * flow into Value, while a Value set from elsewhere rewrites the text. The shared canChange flag
 * tells the two directions apart.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// double.TryParse sometimes (not everytime) fails on ' NaN' or ' ∞'
    /// used in equity panel
    /// </summary>
    public class DoubleTextBoxBehavior
    {
        public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached(
            "Enable",
            typeof(bool),
            typeof(DoubleTextBoxBehavior),
            new PropertyMetadata(default(bool), OnEnableChanged));

        public static bool GetEnable(DependencyObject obj) => (bool)obj.GetValue(EnableProperty);
        public static void SetEnable(DependencyObject obj, bool value) => obj.SetValue(EnableProperty, value);

        public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached(
            "Value",
            typeof(double),
            typeof(DoubleTextBoxBehavior),
            new PropertyMetadata(0.0, OnValueChanged));

        public static double GetValue(DependencyObject obj) => (double)obj.GetValue(ValueProperty);
        public static void SetValue(DependencyObject obj, double value) => obj.SetValue(ValueProperty, value);

        /// <summary>
        /// Set only while the TextChanged handler pushes a parsed number, so OnValueChanged leaves
        /// the text being typed untouched; one flag serves every TextBox using this behavior.
        /// </summary>
        private static bool canChange;

        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox textBox && (bool)e.NewValue)
            {
                textBox.Text = GetValue(textBox).ToString(CultureInfo.InvariantCulture);
                textBox.TextChanged += (s, e1) =>
                {
                    double? d1 = DoubleToStringInfinityConverter.TryParse(textBox.Text);

                    // Value is updated only when the text parses, does not end in a separator
                    // still being typed such as "3.", and differs from the current Value by more
                    // than the 1e-06 tolerance.
                    if (d1.HasValue && !textBox.Text.Trim().EndsWith(".") && !textBox.Text.Trim().EndsWith(",") && !d1.IsAlmostEqual(GetValue(textBox), 1e-06))
                    {
                        canChange = true;
                        SetValue(textBox, d1.Value);
                        canChange = false;
                    }
                };
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!canChange)
            {
                var textBox = (TextBox)d;
                double value = (double)e.NewValue;

                // For example, 2.5 becomes "2.5", and double.MaxValue is shown as "∞" just like
                // positive infinity.
                textBox.Text = (double.IsPositiveInfinity(value) || value.IsAlmostEqual(double.MaxValue, 1e-06))
                             ? "∞"
                             : (double.IsNegativeInfinity(value) || value.IsAlmostEqual(double.MinValue, 1e-06))
                               ? "-∞"
                               : value.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
