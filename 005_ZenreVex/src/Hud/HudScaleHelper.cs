/*
 * Computes the screen area a HUD covers over a poker table window, scaling relative to a 792x546
 * base table. The one-argument overload reads its settings from config and scales only landscape
 * windows. The other overload clamps each axis's scale factor from below by a minimum ratio. It
 * then builds an area centred on the table and padded by gaps.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Config;
using ZenreVex.Entities;
using JetBrains.Annotations;

namespace ZenreVex.Hud
{
	public static class HudScaleHelper
	{
		public static Size BaseTableSize = new Size(792, 546);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double GetScaleRatio(double tableClientWidth)
		{
			// For example, a client width of 1584 gives 2.
			return (tableClientWidth / BaseTableSize.Width) ;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[NotNull]
		public static HudTableArea GetHudTableArea(Rect tableArea)
		{
			// Windows whose width is not greater than their height are never scaled.
			var toScaleHud = (tableArea.Width > tableArea.Height) && ConfigHudGeneral.I.EnableHudScaling;
			return GetHudTableArea(tableArea, toScaleHud, ConfigHudGeneral.I.MinHudScaleRatio, ConfigHudGeneral.I.HudAreaGapX, ConfigHudGeneral.I.HudAreaGapY);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[NotNull]
		public static HudTableArea GetHudTableArea(Rect tableArea, bool toScaleHud, double minScaleRatio, double gapX, double gapY)
		{
			var hudTableArea = new HudTableArea();
			// With minScaleRatio 0.8 and a 396-wide table, 396/792 = 0.5 is raised to 0.8.
			hudTableArea.ScaleX = toScaleHud ? System.Math.Max(minScaleRatio, tableArea.Width / BaseTableSize.Width) : 1;
			hudTableArea.ScaleY = toScaleHud ? System.Math.Max(minScaleRatio, tableArea.Height / BaseTableSize.Height) : 1;

			// The width-over-base-over-scale factor is 1 unless the clamp applied; in the 0.8
			// example it is 0.5/0.8 = 0.625, which shrinks the gap in prescaled units.
			hudTableArea.PrescaledGapX = (tableArea.Width / BaseTableSize.Width / hudTableArea.ScaleX) * gapX;
			hudTableArea.PrescaledGapY = (tableArea.Height / BaseTableSize.Height / hudTableArea.ScaleY) * gapY;

			// In that example the width becomes 0.625*792 = 495, the table width expressed before
			// the HUD scale is applied.
			var hudTableAreaWidth = (tableArea.Width / BaseTableSize.Width / hudTableArea.ScaleX) * BaseTableSize.Width;
			var hudTableAreaHeight = (tableArea.Height / BaseTableSize.Height / hudTableArea.ScaleY) * BaseTableSize.Height;

			hudTableArea.PrescaledArea = new Rect(tableArea.Center().X - hudTableArea.PrescaledGapX - hudTableAreaWidth / 2, 
			                tableArea.Center().Y - hudTableArea.PrescaledGapY - hudTableAreaHeight / 2, 
			                hudTableAreaWidth + 2 * hudTableArea.PrescaledGapX, 
			                hudTableAreaHeight + 2 * hudTableArea.PrescaledGapY);

			// The unscaled result ignores the values computed above and just pads the table rect
			// by the raw gaps on every side.
			if (!toScaleHud)
			{
				return new HudTableArea()
				{
					PrescaledGapX = gapX,
					PrescaledGapY = gapY,
					PrescaledArea = new Rect(tableArea.Left - gapX, 
					                         tableArea.Top - gapY, 
					                         tableArea.Width + 2 * gapX, 
					                         tableArea.Height + 2 * gapY)
				}; ;
			}
			
			return hudTableArea;
		}
	}
}
