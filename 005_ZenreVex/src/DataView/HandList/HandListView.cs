using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common.Controls.ViewModels;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// Scrolled list of hand rows. Its DataContext is the hand collection: a HandViewCollection for
    /// loaded hands, or a HandViewsLazyCollection that loads more hands as the list is scrolled
    /// near its end.
    /// </summary>
    public class HandListView : ItemsControl
    {
        public const double RestrictedMaxHeight = 600;
        private const string ScrollViewerPartName = "PART_ScrollViewer";

        private ScrollViewer _scrollViewer;

        public HandListView()
        {
            var scrollViewer = new FrameworkElementFactory(typeof(ScrollViewer), ScrollViewerPartName);
            scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scrollViewer.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            Template = new ControlTemplate(typeof(HandListView)) { VisualTree = scrollViewer };

            Loaded += OnLoaded;
        }

        public static HandListView Create(List<HandViewProps> hands)
        {
            var collection = new HandViewCollection(hands ?? new List<HandViewProps>());
            return new HandListView { DataContext = collection, ItemsSource = collection };
        }

        public static HandListView Create(List<HandIdViewProps> hands)
        {
            var collection = new HandViewsLazyCollection(hands ?? new List<HandIdViewProps>());
            return new HandListView { DataContext = collection, ItemsSource = collection };
        }

        /// <summary>
        /// Limits the list's height so it scrolls inside a dialog.
        /// </summary>
        public HandListView RestrictHeight()
        {
            MaxHeight = RestrictedMaxHeight;
            return this;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ContentControl();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return false;
        }

        /// <summary>
        /// Each row is drawn by a HandView built from the item's props; rows after the first get a
        /// separator.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            var props = item as HandViewProps ?? (item as HandInTabsData)?.HandViewProps;
            if (props == null)
                return;

            var handView = new HandView(props);
            if (ItemContainerGenerator.IndexFromContainer(element) > 0)
                handView.ShowSeparator();

            ((ContentControl)element).Content = handView;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (_scrollViewer != null)
                _scrollViewer.ScrollChanged -= OnScrollChanged;

            _scrollViewer = GetTemplateChild(ScrollViewerPartName) as ScrollViewer;

            if (_scrollViewer != null)
                _scrollViewer.ScrollChanged += OnScrollChanged;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            LoadMoreIfLazy();
        }

        /// <summary>
        /// Loads the next page when the list is scrolled into its last screen.
        /// </summary>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalOffset + e.ViewportHeight * 2 >= e.ExtentHeight)
                LoadMoreIfLazy();
        }

        private void LoadMoreIfLazy()
        {
            if (DataContext is HandViewsLazyCollection lazy && lazy.HasMoreItems)
                lazy.LoadNext();
        }
    }
}
