/*
 * Attaches an IKeyboardScope to a UI element. Once a non-null scope is set, the element becomes
 * focusable and takes keyboard focus on a mouse press. Key presses that are still unhandled go to
 * the scope's OnKeyPressed, and they are marked handled when it returns true.
 */
namespace ZenreVex.Common {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class KeyboardScopeHelper {
        #region KeyboardScope

        public static readonly DependencyProperty KeyboardScopeProperty =
            DependencyProperty.RegisterAttached("KeyboardScope",
                typeof(IKeyboardScope),
                typeof(KeyboardScopeHelper),
                new PropertyMetadata(null, (obj, e) => {
                    // Setting the scope to null returns here, so the element's focus setting and
                    // handlers stay as they were.
                    if (e.NewValue == null)
                        return;
                    var el = (UIElement)obj;
                    el.Focusable = true;
                    el.MouseDown += (s, e1) => {
                        // A bubbling MouseDown passes the same args object to every scoped
                        // ancestor. Comparing it with the last one seen lets only the first,
                        // innermost scoped element take focus.
                        if (e1 != mouseButtonEventArgs)
                        {
                            mouseButtonEventArgs = e1;
                            Keyboard.Focus(el);
                        }
                        
                    };
                    el.KeyDown += (s, e1) => {
                        if (e1.Handled) return;
                        // Keys typed into a TextBox stay with the box and never reach the scope.
                        if (e1.OriginalSource is TextBox) return;
                        // The scope is read when the key arrives, so a value set later is used.
                        var scope = GetKeyboardScope(el);
                        if (scope != null && scope.OnKeyPressed(e1))
                            e1.Handled = true;
                    };
                })
            );

        private static MouseButtonEventArgs mouseButtonEventArgs;

        public static IKeyboardScope GetKeyboardScope(DependencyObject obj) {
            return (IKeyboardScope)obj.GetValue(KeyboardScopeProperty);
        }

        public static void SetKeyboardScope(DependencyObject obj, IKeyboardScope value) {
            obj.SetValue(KeyboardScopeProperty, value);
        }

        #endregion 

    }
}
