/*
 * Placement choices for popup tabs, numbered 0 to 2 in declaration order.
 */
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public enum PopupTabsPlacement
    {
        TopLeft,
        LeftTop,
        BottomLeft,
    }
}
