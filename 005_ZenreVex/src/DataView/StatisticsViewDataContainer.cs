/*
 * Content control that rebuilds its content when its Data property changes, using the popup
 * profile of its Context. A Data change builds at once if the control is loaded, or waits for the
 * next Loaded event if it is not. Changing Context alone does not rebuild. With no Context nothing
 * is built, and with no popup profile a plain message is shown instead.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class StatisticsViewDataContainer : ContentControl
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(StatisticsViewData), typeof(StatisticsViewDataContainer),
                new PropertyMetadata(null,
                                     OnProfileChange));

        public static readonly DependencyProperty ContextProperty =
            DependencyProperty.Register("Context", typeof(StatisticsViewContext), typeof(StatisticsViewDataContainer),
                                        new PropertyMetadata(null));

        public StatisticsViewData Data
        {
            get { return (StatisticsViewData)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public StatisticsViewContext Context
        {
            get { return (StatisticsViewContext)GetValue(ContextProperty); }
            set { SetValue(ContextProperty, value); }
        }

        private static void OnProfileChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StatisticsViewDataContainer targetContainer = (StatisticsViewDataContainer)d;

            targetContainer.OnDataChaged(e);
        }

        public void OnDataChaged(DependencyPropertyChangedEventArgs e)
        {
            // Before the control is loaded, the build is deferred by subscribing to Loaded,
            // because it waits until the control is in the tree.
            if (!IsLoaded)
            {
                Loaded += OnLoaded;
            }
            else
            {
                DoAction();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first stops a later Loaded, such as when the control is re-added to
            // the tree, from rebuilding without a Data change.
            Loaded -= OnLoaded;

            DoAction();
        }

        private void DoAction()
        {
            if (Context != null)
            {
                if (Context.PopupProfile == null)
                {
                    Content = new TextBlock { Text = "No Popup Profile" };
                }
                else
                {
                    // The popup layout is built from Data, Context and its profile, and the built
                    // visual tree replaces the previous content.
                    MainPopupLogical mainPopupLogical = new MainPopupLogical(Data, Context, Context.PopupProfile);

                    Content = ManualTreeHelper.BuildVisualTree(null, mainPopupLogical, null);
                }
            }
        }
    }
}
