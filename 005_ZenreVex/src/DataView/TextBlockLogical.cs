/*
 * Describes a text block that can either create a new TextBlock or update an existing one. Each
 * path applies Text and FontOptions and then the base class properties through SetProperties.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
  public class TextBlockLogical : FrameworkElementLogical
  {
    public string Text;
    public FontOptions FontOptions;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public TextBlockLogical()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FrameworkElement UpdateRootView(FrameworkElement rootView)
	{
		((TextBlock)rootView).Text = Text;
		// rootView is cast to TextBlock, so any other element type throws here.
		return SetProperties<TextBlock>(((TextBlock)rootView).WithFontOptions(FontOptions));
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FrameworkElement GetRootView()
	{
		return SetProperties(new TextBlock
		{
			Text = Text
		}.WithFontOptions(FontOptions));
	}
  }
}
