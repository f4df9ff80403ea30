/*
 * A content control holding a bindable, nullable sort direction that flips each time the left
 * mouse button is released over it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class SortDirectionControl : ContentControl
    {
        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.Register("SortDirection", typeof(ListSortDirection?), typeof(SortDirectionControl),
                                        new PropertyMetadata(null, SortDirectionChangedCallback));

        public ListSortDirection? SortDirection
        {
            get => (ListSortDirection?) GetValue(SortDirectionProperty);
            set => SetValue(SortDirectionProperty, value);
        }

        static void SortDirectionChangedCallback(DependencyObject a, DependencyPropertyChangedEventArgs c)
        {
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);

            // Null and Ascending both become Descending and Descending becomes Ascending, so the
            // first click on an unsorted control gives Descending and clicks never return it to
            // null.
            MouseLeftButtonUp += (a, c) => { SortDirection = 
                (SortDirection == ListSortDirection.Descending ? ListSortDirection.Ascending : ListSortDirection.Descending); };
        }
    }
}
