/*
 * A control with no members of its own. Its static constructor makes it look up a default style
 * keyed by its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class RangeView : Control
    {
        static RangeView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RangeView),
                new FrameworkPropertyMetadata(typeof(RangeView)));
        }
    }
}
