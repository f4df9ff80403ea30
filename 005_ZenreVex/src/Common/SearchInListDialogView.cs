/*
 * A templated WPF control that closes its hosting window on Escape, Return or a double-click in
 * either of its two list boxes. OnApplyTemplate finds the PART_ListBox and PART_SearchResults
 * template parts and attaches mouse and key handlers to them and to the control itself. Return and
 * double-click set the window's dialog result to whether SelectedEntity is non-null, while Escape
 * clears SelectedEntity before closing. The Up and Down keys are passed to the DataContext when it
 * implements IKeyUpDownObserver, so the view model moves the selection.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Common
{
    public class SearchInListDialogView : System.Windows.Controls.Control
    {
        /// <summary>
        /// Defaults to null, and every close path reads it to decide the dialog result.
        /// </summary>
        public static readonly DependencyProperty SelectedEntityProperty = DependencyProperty.Register(
            "SelectedEntity", typeof(object), typeof(SearchInListDialogView), new PropertyMetadata(null));

        /// <summary>
        /// The template is searched on every access, so this is null until the template has been
        /// applied.
        /// </summary>
        private ListBox ListBox
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetTemplateChild("PART_ListBox") as ListBox; }
        }

        private ListBox SearchResults
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetTemplateChild("PART_SearchResults") as ListBox; }
        }

        public object SelectedEntity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetValue(SelectedEntityProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(SelectedEntityProperty, value); }
        }

        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register(
            "ItemTemplate", typeof(DataTemplate), typeof(SearchInListDialogView), new PropertyMetadata(null));

        public DataTemplate ItemTemplate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ItemTemplateProperty, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            // handledEventsToo is true because ListBoxItem marks the left mouse-down as handled
            // when it selects; without it, clicks on items would never reach the double-click
            // handler.
            ListBox.AddHandler(MouseLeftButtonDownEvent, new RoutedEventHandler(OnListItemDoubleClick), true);
            SearchResults.AddHandler(MouseLeftButtonDownEvent, new RoutedEventHandler(OnListItemDoubleClick), true);
            // Registered on the whole control with handledEventsToo, so keys already handled by
            // inner controls still arrive here.
            AddHandler(KeyDownEvent, new RoutedEventHandler(OnKeysDown), true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnKeysDown(object sender, RoutedEventArgs e)
        {
            var keyEventArgs = e as KeyEventArgs;

            if (keyEventArgs.Key == Key.Escape)
            {
                // Clearing the selection first means a caller reading SelectedEntity after an
                // Escape sees no choice.
                SelectedEntity = null;
                CloseWindow();
            }
            else if (keyEventArgs.Key == Key.Return)
            {
                // The result is true only when something is selected; for example, Return with no
                // selection closes the window with a false result.
                DialogService.SetDialogResult(this.FindParentWindow(), SelectedEntity != null);
                CloseWindow();
            }
            else if (keyEventArgs.Key == Key.Down && DataContext is IKeyUpDownObserver)
            {
                DataContext.Cast<IKeyUpDownObserver>().OnKeyArrowDownDown();
            }
            else if (keyEventArgs.Key == Key.Up && DataContext is IKeyUpDownObserver)
            {
                DataContext.Cast<IKeyUpDownObserver>().OnKeyArrowUpDown();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnListItemDoubleClick(object sender, RoutedEventArgs e)
        {
            // This runs on every press; a ClickCount of 2 marks the second press of a
            // double-click, and single clicks pass through to normal selection.
            if (e.Cast<MouseButtonEventArgs>().ClickCount != 2)
                return;

            DialogService.SetDialogResult(this.FindParentWindow(), SelectedEntity != null);

            CloseWindow();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseWindow()
        {
            // The null-conditional means nothing is closed when the control has no parent window.
            this.FindParentWindow()?.Close();
        }
    }
}
