/*
 * Builds the WPF element for one badge. A text badge becomes a bordered text block. Any other
 * badge becomes a square bordered image sized from the general data-view config. The badge name is
 * used as a tooltip only when DisplayTooltip is set before GetRootView is called.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class BadgeViewLogical : FrameworkElementLogical
	{
		private readonly Badge badge;
		public static ImageCache ImageCache = Workflow.Get<ImageCache>();
		public bool DisplayTooltip;

		public BadgeViewLogical(Badge badge)
		{
			this.badge = badge;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FrameworkElement GetRootView()
		{
			if (badge.IsText)
			{
				return new Border()
				{
					Child = new TextBlock()
					{
						Text = badge.Text,
					}.
					WithFontOptions(badge.FontOptions),
					Background = badge.Background.ToBrush(),
					ToolTip = DisplayTooltip ? badge.Name : null,
				}.WithBorderOptions(badge.Border);
			}

			var retval = new Border().WithBorderOptions(badge.Border);

			// Width and height both come from the same setting, so image badges are always square
			// whatever the source bitmap's shape.
			retval.Height = ConfigDataViewGeneral.I.BadgesSize;
			retval.Width = ConfigDataViewGeneral.I.BadgesSize;

			Image image = null;

			// When no file name is set, or the file is missing, the border keeps a null child and
			// shows only its background.
			if (badge.ImageFileName != null && File.Exists(badge.ImageFilePath))
			{
				image = new Image();
				image.Source = new BitmapImage(new Uri(badge.ImageFilePath));
			}

			retval.Child = image;
			retval.Background = badge.Background.ToBrush();

			if (DisplayTooltip)
			{
				retval.ToolTip = badge.Name;
			}

			return retval;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return $"[B: {badge?.Name}]";
		}
	}
}
