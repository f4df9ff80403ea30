using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenreVex.Common
{
    /// <summary>
    ///     Lets a TextBox _really_ gain focus via a mouse click, and makes it select all when it does.
    /// </summary>
    public class ClickSelectTextBox : TextBox
    {
        private static void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            // Find the TextBox
            DependencyObject parent = e.OriginalSource as UIElement;
            // The click may land on an element inside the text box template, so climb the visual
            // tree to the TextBox itself.
            while (parent != null && !(parent is TextBox))
                parent = VisualTreeHelper.GetParent(parent);

            if (parent != null)
            {
                var textBox = (TextBox) parent;
                // Once focused, later clicks pass through, so the caret can be placed normally.
                if (!textBox.IsKeyboardFocusWithin)
                {
                    // If the text box is not yet focussed, give it the focus and
                    // stop further processing of this click event.
                    textBox.Focus();
                    e.Handled = true;
                }
            }
        }

        private static void OnTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            var textbox = e.OriginalSource as TextBox;
            textbox?.SelectAll();
        }
    }
}
