/*
 * A toggle button that pins the window containing it: checking it sets that window's pinned flag
 * through PinableWindowHelper.SetIsPinned, and unchecking clears it. With AllowUnpin at its
 * default of false, checking also disables the button, so a click cannot unpin.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
    public class PinButton : ToggleButton
    {
        public static readonly DependencyProperty AllowUnpinProperty = DependencyProperty.Register("AllowUnpin", typeof(bool), typeof(PinButton), new PropertyMetadata(false));
        public bool AllowUnpin {[MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return (bool)GetValue(AllowUnpinProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(AllowUnpinProperty, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            Window window = this.FindParentWindow();
            // Without a parent window, only the button's checked state changes.
            if (window != null)
            {
                PinableWindowHelper.SetIsPinned(window, value: true);
            }
            if (!AllowUnpin)
            {
                // Once disabled, the user can no longer uncheck the button, but code that sets
                // IsChecked to false still reaches OnUnchecked and unpins.
                base.IsEnabled = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            Window window = this.FindParentWindow();
            if (window != null)
            {
                PinableWindowHelper.SetIsPinned(window, value: false);
            }
        }
    }
}
