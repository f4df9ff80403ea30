using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// Text that can be edited in place: a double click (or setting IsInEditMode) swaps it for a
    /// text box; Enter or leaving the box keeps the new text, Escape restores the old one.
    /// </summary>
    public class EditableTextBlock : Grid
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(EditableTextBlock),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register(
            "IsInEditMode", typeof(bool), typeof(EditableTextBlock),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsInEditModeChanged));

        private readonly TextBlock textBlock;
        private readonly TextBox textBox;

        public EditableTextBlock()
        {
            textBlock = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
            textBlock.SetBinding(TextBlock.TextProperty, new Binding(nameof(Text)) { Source = this });

            textBox = new TextBox { Visibility = Visibility.Collapsed };
            textBox.KeyDown += TextBox_KeyDown;
            textBox.LostKeyboardFocus += (s, e) => EndEdit(true);

            Children.Add(textBlock);
            Children.Add(textBox);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsInEditMode
        {
            get => (bool)GetValue(IsInEditModeProperty);
            set => SetValue(IsInEditModeProperty, value);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ClickCount == 2)
            {
                IsInEditMode = true;
                e.Handled = true;
            }
        }

        private static void OnIsInEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (EditableTextBlock)d;

            if ((bool)e.NewValue)
            {
                control.textBox.Text = control.Text;
                control.textBox.Visibility = Visibility.Visible;
                control.textBlock.Visibility = Visibility.Collapsed;
                control.textBox.Focus();
                control.textBox.SelectAll();
            }
            else
            {
                control.textBox.Visibility = Visibility.Collapsed;
                control.textBlock.Visibility = Visibility.Visible;
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                EndEdit(true);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                EndEdit(false);
                e.Handled = true;
            }
        }

        private void EndEdit(bool keepText)
        {
            if (!IsInEditMode)
                return;

            if (keepText)
                Text = textBox.Text;
            IsInEditMode = false;
        }
    }
}
