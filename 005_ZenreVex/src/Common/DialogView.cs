/*
 * Defines a content control holding a second element, DialogContent, as a WPF dependency property
 * defaulting to null, and an OkCancelDialogView subtype that adds no members.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class DialogView : ContentControl
    {
        public static readonly DependencyProperty DialogContentProperty =
   DependencyProperty.Register("DialogContent", typeof(FrameworkElement), typeof(DialogView), new PropertyMetadata(null));
        public FrameworkElement DialogContent
        {
            get { return (FrameworkElement)GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }
    }

    public class OkCancelDialogView : DialogView
    {
    }
}
