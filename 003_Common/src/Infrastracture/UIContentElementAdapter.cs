/*
 * Wraps either a UIElement or a ContentElement behind one API, forwarding PreviewMouseDown
 * subscription, unsubscription and RaiseEvent to whichever is set, with the UIElement taking
 * precedence.
 */
namespace Common.Infrastracture
{
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;

    public class UIContentElementAdapter
    {
        UIElement _element;
        ContentElement _contentElement;

        /// <summary>
        /// Returns the UIElement if set, else the ContentElement, as their common base
        /// DependencyObject; null when neither is set.
        /// </summary>
        public DependencyObject Element => (DependencyObject)_element ?? _contentElement;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPreviewMouseDown(MouseButtonEventHandler handler)
        {
            // When neither element is set, the handler is dropped without error; removing handlers
            // and raising events behave the same way.
            if (_element != null)
                _element.PreviewMouseDown += handler;
            else if (_contentElement != null)
                _contentElement.PreviewMouseDown += handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePreviewMouseDown(MouseButtonEventHandler handler)
        {
            if (_element != null)
                _element.PreviewMouseDown -= handler;
            else if(_contentElement != null)
                _contentElement.PreviewMouseDown -= handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseEvent(RoutedEventArgs args)
        {
            if (_element != null)
                _element.RaiseEvent(args);
            else if(_contentElement != null)
                _contentElement.RaiseEvent(args);
        }
    }
}
