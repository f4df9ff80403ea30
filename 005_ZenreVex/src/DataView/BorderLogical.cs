/*
 * Describes one WPF Border as a node in the logical tree and builds the matching control from it.
 * GetRootView creates a new Border and passes it through UpdateView. UpdateView applies the brush
 * names, the thickness, the shared layout settings and the optional popup helper. AddChild places
 * the single child view inside the Border.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.DataView.LogicalTree.Helpers;

namespace ZenreVex.DataView
{
    public class BorderLogical : FrameworkElementLogical
    {
        public Thickness BorderThickness;
        public string BorderBrush;
        public string Background;
        public IAssignPopupHelper AssignPopupHelper;

        public BorderLogical()
        {
        }

        /// <summary>
        /// A border around one logical child; a null child leaves the border empty.
        /// </summary>
        public BorderLogical(FrameworkElementLogical child)
        {
            // A null child is skipped, so Children stays empty and FirstChild returns null.
            if (child != null)
                AddLogicalChild(child);
        }

        public override FrameworkElement GetRootView()
        {
            return UpdateView(new Border());
        }

        /// <summary>
        /// Border holds only one child, so a second call replaces the first child view.
        /// </summary>
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as Border).Child = child;
        }

        public FrameworkElement UpdateView(FrameworkElement view)
        {
            // The cast throws if the view passed in is not a Border.
            var border = (Border)view;

            // A null brush name leaves the Border's current brush in place, while the thickness is
            // always overwritten.
            if (BorderBrush != null)
                border.BorderBrush = BrushCache.Default.GetBrush(BorderBrush);
            border.BorderThickness = BorderThickness;

            if (Background != null)
                border.Background = BrushCache.Default.GetBrush(Background);

            SetProperties(border);
            AssignPopupHelper?.AssignPopup(border);

            return view;
        }
    }
}
