/*
 * Wraps content in a borderless, transparent window that sizes itself to its content, can be
 * dragged, and closes on a click. GetRootView creates and configures the window, and AddChild then
 * places one child in it with a drop shadow and a margin.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class PopupWindowLogical : FrameworkElementLogical
    {
        /// <summary>
        /// When set, moving the window pins it. The moved handler is attached only if this flag is
        /// already true when GetRootView runs.
        /// </summary>
        public bool PinOnMoved;

        public override FrameworkElement GetRootView()
        {
            var wnd = new Window
                      {
                          AllowsTransparency = true,
                          WindowStyle = WindowStyle.None,
                          Background = Brushes.Transparent,
                          SizeToContent = SizeToContent.WidthAndHeight,
                          SnapsToDevicePixels = true
                      };
            MovingHelper.SetEnabled(wnd,true);
            WindowPositionHelper.SetAdjustPositionToFitMonitor(wnd, true);
            MovingHelper.SetMoveByLeftMouse(wnd, true);
            MovingHelper.SetContainerType(wnd, MovingHelper.ContainerTypes.Screen);
            
            if (PinOnMoved)
                MovingHelper.AddMovedHandler(wnd,
                    (sender, args) => PinableWindowHelper.SetIsPinned(wnd, true));

            // Right-button dragging is enabled as well, and both left and right clicks are set to
            // close the window.
            MovingHelper.ToMoveByRightMouse(wnd, true);
            WindowAttachedProperties.ToCloseOnRightClick(wnd, true);
            WindowAttachedProperties.ToCloseOnLeftClick(wnd, true);

            return wnd;
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            child.Effect = new DropShadowEffect
            {
                Color = (Color) ColorConverter.ConvertFromString("#7F000000"),
                Direction = 270,
                BlurRadius = 15,
                ShadowDepth = 4
            };
            // The 20-unit margin is wider than the shadow's blur radius of 15 plus its offset of
            // 4, so the shadow stays inside the window area.
            child.Margin = new Thickness(20);
            // rootView must be the Window returned by GetRootView, because the as-cast yields null
            // for any other element.
            var wnd = rootView as Window;
            wnd.Content = child;
            child.VerticalAlignment = VerticalAlignment.Top;
            child.HorizontalAlignment = HorizontalAlignment.Left;
        }
    }
}
