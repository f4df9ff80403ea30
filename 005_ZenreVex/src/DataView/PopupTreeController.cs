/*
 * Attaches popup-tree behaviour to an element. The element stores the window factory, gets hover
 * detection with the shared hover handler and an optional hover delay, and has a mouse-leave
 * handler for the root element. Both constructors do the same for UIElement and
 * FrameworkContentElement.
 */
using System;
using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView;

public class PopupTreeController
{
	private readonly Func<Window> _getPopupWindowFunc;

	public PopupTreeController(UIElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
	{
		PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
		MouseHovering.SetEnable(el, true);
		MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);
		// A delay of 0 leaves MouseHovering's delay unchanged.
		if (mouseHoverDelayMs != 0)
		{
			MouseHovering.SetDelayMs(el, mouseHoverDelayMs);
		}
		el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
	}

	public PopupTreeController(FrameworkContentElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
	{
		PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
		MouseHovering.SetEnable(el, true);
		MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);
		if (mouseHoverDelayMs != 0)
		{
			MouseHovering.SetDelayMs(el, mouseHoverDelayMs);
		}
		el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
	}
}
