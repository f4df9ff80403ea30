/*
 * Hosts two UI elements, a base part and an expandable part, plus an IsExpanded flag. A size
 * handler compares the combined desired widths of both parts with the control's actual width and
 * clears the flag when they differ. Nothing here sets the flag back to true.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class ExpandableContentControl : Control
    {
        public static readonly DependencyProperty BaseContentProperty = DependencyProperty.Register("BaseContent", typeof(UIElement), typeof(ExpandableContentControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ExpandableContentProperty = DependencyProperty.Register("ExpandableContent", typeof(UIElement), typeof(ExpandableContentControl), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to true, so the control starts expanded until the size check clears it.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(Boolean), typeof(ExpandableContentControl), new PropertyMetadata(true));
        public UIElement BaseContent
        {
            get { return (UIElement)GetValue(BaseContentProperty); }
            set { SetValue(BaseContentProperty, value); }
        }

        public UIElement ExpandableContent
        {
            get { return (UIElement)GetValue(ExpandableContentProperty); }
            set { SetValue(ExpandableContentProperty, value); }
        }

        public Boolean IsExpanded
        {
            get { return (Boolean)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        private void SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // DesiredSize reflects the last measure pass. Both contents must be non-null here or
            // this throws NullReferenceException.
            System.Windows.Size bcSize = BaseContent.DesiredSize;
            System.Windows.Size ecSize = ExpandableContent.DesiredSize;

            // Example: base 100 plus expandable 50 against ActualWidth 150 keeps the flag.
            // ActualWidth 140 gives a difference of 10, above the 0.0001 tolerance, so IsExpanded
            // becomes false.
            if (Math.Abs(bcSize.Width + ecSize.Width - ActualWidth) > 0.0001)
            {
                IsExpanded = false;
            }
        }
    }
}
