/*
 * Attached properties for TextBox elements. Once SelectParentItemOnClick is set to true, a left
 * mouse press on the box selects the ListBoxItem that contains it. When IsSelecetedAndFocused is
 * set to true, the box selects all its text and takes focus, waiting for the Loaded event if it is
 * not loaded yet. The property then resets itself to false when the box loses focus, so the next
 * true assignment triggers the change callback again.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    public class TextBoxHelper
    {
        public static readonly DependencyProperty SelectParentItemOnClickProperty =
            DependencyProperty.RegisterAttached("SelectParentItemOnClick", typeof(bool), typeof(TextBoxHelper),
                new PropertyMetadata(false, SelectParentItemOnClickChanged));

        public static bool GetSelectParentItemOnClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(SelectParentItemOnClickProperty);
        }

        public static void SetSelectParentItemOnClick(DependencyObject obj, bool value)
        {
            obj.SetValue(SelectParentItemOnClickProperty, value);
        }

        private static void SelectParentItemOnClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true does anything, and setting the property back to false leaves
            // the mouse handler attached.
            if ((bool)e.NewValue)
            {
                // The cast throws InvalidCastException if the property is set to true on anything
                // other than a TextBox.
                TextBox textBox = (TextBox)d;

                // The preview event reaches this handler before the text box handles the mouse
                // down, so the list item is still selected on click. The parent item is looked up
                // at each click, as the property may be set before the box is in the visual tree.
                textBox.PreviewMouseLeftButtonDown += (s, e1) =>
                {
                    ListBoxItem parentListBoxItem = textBox.FindParent<ListBoxItem>();
                    if (parentListBoxItem != null)
                        parentListBoxItem.IsSelected = true;
                };
            }
        }

        public static readonly DependencyProperty IsSelecetedAndFocusedProperty =
            DependencyProperty.RegisterAttached("IsSelecetedAndFocused", typeof(bool), typeof(TextBoxHelper), new PropertyMetadata(false, IsSelecetedCahnged));

        public static bool GetIsSelecetedAndFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSelecetedAndFocusedProperty);
        }

        public static void SetIsSelecetedAndFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSelecetedAndFocusedProperty, value);
        }

        private static void IsSelecetedCahnged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                TextBox textBox = (TextBox)d;
                // A box that is not yet loaded gets the same steps from TextBox_Loaded instead of
                // now.
                if (textBox.IsLoaded)
                {
                    textBox.SelectAll();
                    textBox.Focus();
                    textBox.LostFocus += TextBox_LostFocus;
                }
                else
                {
                    textBox.Loaded += TextBox_Loaded;
                }

            }
        }

        private static void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // The handler removes itself so it runs once per true assignment. It checks the
            // property again because it may have been cleared before the box loaded.
            textBox.Loaded -= TextBox_Loaded;
            if (GetIsSelecetedAndFocused(textBox))
            {
                textBox.SelectAll();
                textBox.Focus();
                textBox.LostFocus += TextBox_LostFocus;
            }
        }

        private static void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Unsubscribing first keeps handlers from piling up across cycles. Resetting to false
            // calls IsSelecetedCahnged with false, which does nothing, and lets a later true raise
            // a change.
            textBox.LostFocus -= TextBox_LostFocus;
            SetIsSelecetedAndFocused(textBox, false);
        }
    }
}
