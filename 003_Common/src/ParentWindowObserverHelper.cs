/*
 * Attached properties let an element carry observers that are told when the element loads and when
 * its containing window starts closing. Setting either property to a non-null value hooks the
 * element's Loaded event. On that load the handler unhooks itself and, if a closing observer is
 * set, subscribes to the parent window's Closing event. It then calls the loaded observer.
 */
using System.Windows;

namespace Common
{
    public class ParentWindowObserverHelper
    {
        // Using a DependencyProperty as the backing store for ClosingObserver.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ClosingObserverProperty =
            DependencyProperty.RegisterAttached("ClosingObserver", typeof(IParentWindowClosingObserver), typeof(ParentWindowObserverHelper), new PropertyMetadata(null, OnClosingObserverChanged));

        public static IParentWindowClosingObserver GetClosingObserver(DependencyObject obj)
        {
            return (IParentWindowClosingObserver)obj.GetValue(ClosingObserverProperty);
        }

        public static void SetClosingObserver(DependencyObject obj, IParentWindowClosingObserver value)
        {
            obj.SetValue(ClosingObserverProperty, value);
        }

        // Using a DependencyProperty as the backing store for LoadedObserver.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LoadedObserverProperty =
            DependencyProperty.RegisterAttached("LoadedObserver", typeof(IParentWindowLoadedObserver), typeof(ParentWindowObserverHelper), new PropertyMetadata(null, OnClosingObserverChanged));

        public static IParentWindowLoadedObserver GetLoadedObserver(DependencyObject obj)
        {
            return (IParentWindowLoadedObserver)obj.GetValue(LoadedObserverProperty);
        }

        public static void SetLoadedObserver(DependencyObject obj, IParentWindowLoadedObserver value)
        {
            obj.SetValue(LoadedObserverProperty, value);
        }

        /// <summary>
        /// Both attached properties use this callback; removing the handler before adding it keeps
        /// it attached at most once when the properties are set repeatedly or both are set.
        /// </summary>
        private static void OnClosingObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement)d;
            if (e.NewValue != null)
            {
                element.Loaded -= TaskStatusIndicatorControlLoaded;
                element.Loaded += TaskStatusIndicatorControlLoaded;
            }
        }

        private static void TaskStatusIndicatorControlLoaded(object sender, RoutedEventArgs e1)
        {
            var el = (FrameworkElement)sender;
            if (el == null)
                return;

            // Unhooking first means the Closing subscription is made once per hookup rather than
            // on every later Loaded, for example after the element is re-parented.
            el.Loaded -= TaskStatusIndicatorControlLoaded;
            if (GetClosingObserver(el) != null)
            {
                var w = el.FindParentWindow();
                if (w != null)
                    w.Closing += (s, e) =>
                    {
                        // The observer is read again at closing time, so whatever value the
                        // property holds then is the one that gets called.
                        GetClosingObserver(el)?.OnParentWindowClosing();
                    };
            }
            GetLoadedObserver(el)?.OnParentWindowLoaded();
        }
    }
}
