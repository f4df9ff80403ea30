/*
 * Shows a text cell's content inside a Border and swaps between a read-only TextBlock and an
 * editable TextBox according to the view model's IsInEditMode flag. OnInitialized builds the first
 * child and subscribes to the view model's PropertyChanged. That handler keeps the alignment in
 * step and rebuilds the child when edit mode or text changes. Leaving edit mode copies the TextBox
 * text back into the view model before the TextBlock replaces it. Replacing one text view model
 * with another as DataContext moves the subscription and any pending edit from the old model to
 * the new one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public class TextCellContentViewManual : Border
    {
        private TextCellContentViewModel _textCellContentVM;

        private StatsTableCellViewModel _parentCell;

        /// <summary>
        /// Caches the DataContext cast on first read. If DataContext is not a
        /// TextCellContentViewModel, the cast gives null and the next read tries again. Later swaps
        /// of the view model update the field directly in OnPropertyChanged.
        /// </summary>
        private TextCellContentViewModel TextCellContentVM
        {
            get
            {
                if (_textCellContentVM == null)
                {
                    _textCellContentVM = DataContext as TextCellContentViewModel;
                }

                return _textCellContentVM;
            }
        }

        /// <summary>
        /// Reads the DataContext of this element's visual grandparent and caches it once that value
        /// is non-null.
        /// </summary>
        private StatsTableCellViewModel ParentCell
        {
            get
            {
                if (_parentCell == null)
                {
                    _parentCell = (VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(this)
                        as FrameworkElement) as FrameworkElement).DataContext as StatsTableCellViewModel;
                }

                return _parentCell;
            }
        }

        protected override void OnInitialized(EventArgs e1)
        {
            base.OnInitialized(e1);
            Unloaded += OnUnloaded;
            Loaded += OnLoaded;
            // A Border with a null Background is not hit-tested in its empty area; Transparent
            // lets the whole cell take mouse input.
            Background = Brushes.Transparent;
            if (TextCellContentVM.IsInEditMode)
            {
                InitInEdit();
            }
            else
            {
                InitNotInEdit();
            }
            (TextCellContentVM as ObservableObject).PropertyChanged += OnTextCellPropertyChanged;
            // Alignment is copied, not bound, so OnTextCellPropertyChanged and OnLoaded must
            // refresh it.
            VerticalAlignment = TextCellContentVM.VerticalAlignment;
            HorizontalAlignment = TextCellContentVM.HorizontalAlignment;
        }

        /// <summary>
        /// Repeats the child build and subscription from OnInitialized for a newly assigned view
        /// model.
        /// </summary>
        private void InitPropertyHandlers()
        {
            if (TextCellContentVM.IsInEditMode)
            {
                InitInEdit();
            }
            else
            {
                InitNotInEdit();
            }
            (TextCellContentVM as ObservableObject).PropertyChanged += OnTextCellPropertyChanged;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == DataContextProperty)
            {
                if (e.NewValue != e.OldValue)
                {
                    // Only a swap between two text view models is handled here; the first
                    // DataContext is picked up lazily in OnInitialized.
                    if (e.OldValue is TextCellContentViewModel && e.NewValue is TextCellContentViewModel)
                    {
                        ((TextCellContentViewModel)e.OldValue).PropertyChanged -= OnTextCellPropertyChanged;
                        TextBox oldTb = Child as TextBox;
                        if (oldTb != null)
                        {
                            // Edits belong to the old view model, so they are committed there.
                            oldTb.LostFocus -= InitEditableTextBoxOnLostFocus;
                            ((TextCellContentViewModel)e.OldValue).Text = oldTb.Text;
                            // The old editor is dropped without switching edit mode, so
                            // InitPropertyHandlers builds a fresh child from the new model's own
                            // state.
                            Child = null;
                        }
                        _textCellContentVM = e.NewValue as TextCellContentViewModel;
                        InitPropertyHandlers();
                    }
                }
            }
        }

        private void OnTextCellPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HorizontalAlignment")
            {
                HorizontalAlignment = TextCellContentVM.HorizontalAlignment;
            }
            else if (e.PropertyName == "VerticalAlignment")
            {
                VerticalAlignment = TextCellContentVM.VerticalAlignment;
            }
            else if (e.PropertyName == "IsInEditMode")
            {
                OnEditModeChanged(TextCellContentVM.IsInEditMode);
            }
            else if (e.PropertyName == "Text" && !(Child is TextBox))
            {
                // Text changes are ignored while the TextBox is the child, so an outside update
                // does not overwrite what is being typed.
                InitNotInEdit();
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            TextCellContentVM.PropertyChanged -= OnTextCellPropertyChanged;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single subscription even though OnInitialized already
            // subscribed and Loaded can fire again after an unload.
            TextCellContentVM.PropertyChanged -= OnTextCellPropertyChanged;
            TextCellContentVM.PropertyChanged += OnTextCellPropertyChanged;
            VerticalAlignment = TextCellContentVM.VerticalAlignment;
            HorizontalAlignment = TextCellContentVM.HorizontalAlignment;
        }

        private void OnEditModeChanged(bool isEditMode)
        {
            if (isEditMode)
            {
                InitInEdit();
            }
            else
            {
                InitNotInEdit();
            }
        }

        private void InitInEdit()
        {
            var tb = InitEditableTextBox();
            Child = tb;

            // Focus and caret placement wait for Loaded because the TextBox must be in the visual
            // tree before it can take focus.
            tb.Loaded += InitEditableTextBoxOnLoaded;
            tb.LostFocus += InitEditableTextBoxOnLostFocus;
        }

        private void InitNotInEdit()
        {
            TextBox tb = Child as TextBox;
            if (tb != null)
            {
                // Commits typed text first. Any Text change raised here still finds the TextBox as
                // Child, so the handler does not rebuild in the middle of this method.
                TextCellContentVM.Text = tb.Text;
            }
            // Empty or whitespace-only text leaves no child, so the cell shows only its
            // transparent border.
            if (!String.IsNullOrWhiteSpace(TextCellContentVM.Text))
            {
                var newTb = new TextBlock();
                newTb.SetBinding(FontOptions.ValueProperty, new Binding("FontOptions.Value"));
                // Both bindings resolve against the inherited DataContext. OneWay keeps the
                // TextBlock from ever writing back to Text.
                newTb.SetBinding(TextBlock.TextProperty, new Binding("Text") { Mode = BindingMode.OneWay });
                Child = newTb;
            }
            else
            {
                Child = null;
            }
        }

        private void InitEditableTextBoxOnLoaded(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            tb.Focus();
            // A non-null buffer means editing began with typed characters that were appended to
            // the text. The caret goes to the end and the buffer is cleared so it is not appended
            // again. For example, Text "ab" with buffer "c" gives "abc" with the caret at 3.
            if (TextCellContentVM.EditableCharBuf != null)
            {
                tb.CaretIndex = tb.Text.Length;
                TextCellContentVM.EditableCharBuf = null;
                return;
            }
            // Otherwise the caret goes to the character under the mouse; a negative index leaves
            // the default caret position.
            if (tb.GetCharacterIndexFromPoint(Mouse.GetPosition(tb), true) >= 0)
            {
                tb.CaretIndex = tb.GetCharacterIndexFromPoint(Mouse.GetPosition(tb), true);
            }
        }

        private void InitEditableTextBoxOnLostFocus(object sender, RoutedEventArgs e)
        {
            // Ending edit mode triggers InitNotInEdit through the property handler, which commits
            // the text. Unsubscribing stops the discarded TextBox from firing again.
            TextCellContentVM.IsInEditMode = false;
            ((TextBox)sender).LostFocus -= InitEditableTextBoxOnLostFocus;
        }


        /// <summary>
        /// Builds a borderless, transparent, wrapping editor so that editing looks like the
        /// read-only display.
        /// </summary>
        private TextBoxNoMenu InitEditableTextBox()
        {
            TextBoxNoMenu tb;
            tb = new TextBoxNoMenu()
            {
                Background = Brushes.Transparent,
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0),
                Text = TextCellContentVM.Text + TextCellContentVM.EditableCharBuf,
                TextWrapping = TextWrapping.WrapWithOverflow
            };
            tb.SetBinding(FontOptions.ValueProperty, new Binding("FontOptions.Value"));

            tb.PreviewKeyDown += (s, e) =>
            {
                // Arrow keys leave the editor only when the caret is at the end of the text;
                // elsewhere they just move the caret. Moving focus to the parent scope makes the
                // TextBox lose focus, which ends editing.
                if (tb.CaretIndex == tb.Text.Length)
                {
                    if (e.Key.IsArrow())
                    {
                        var parent = tb.FindParentsWithDataContext<IKeyboardScope>().FirstOrDefault(x => x.Focusable);
                        if (parent != null)
                        {
                            Keyboard.Focus(parent);
                        }
                    }
                }
            };
            tb.KeyDown += (s, e) =>
            {
                // Only Ctrl alone counts, so Ctrl+Shift+Enter falls through to the plain Return
                // branch. A newline is inserted at the caret: with "ab|cd" and the caret at 2, the
                // result is "ab\ncd" with the caret at 3.
                if (Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
                {
                    if (e.Key == Key.Return)
                    {
                        int caret = tb.CaretIndex;
                        tb.Text = tb.Text.Insert(caret, "\n");
                        tb.CaretIndex = caret + 1;
                        // Returning here keeps the plain Return handling below from also ending
                        // the edit.
                        return;
                    }
                }
                // Escape does not discard the edit. Both Escape and Return commit the text, either
                // through LostFocus after the focus move or through setting IsInEditMode directly
                // when no focusable scope exists.
                if (e.Key == Key.Escape)
                {
                    var parent = tb.FindParentsWithDataContext<IKeyboardScope>().FirstOrDefault(x => x.Focusable);
                    if (parent == null)
                    {
                        TextCellContentVM.IsInEditMode = false;
                    }
                    else
                    {
                        Keyboard.Focus(parent);
                    }
                }
                else if (e.Key == Key.Return)
                {
                    var parent = tb.FindParentsWithDataContext<IKeyboardScope>().FirstOrDefault(x => x.Focusable);
                    if (parent != null)
                    {
                        Keyboard.Focus(parent);
                    }
                    else
                    {
                        TextCellContentVM.IsInEditMode = false;
                    }
                }
            };
            return tb;
        }
    }
}
