using System.Windows;

namespace ZenreVex.Entities
{
	/// <summary>
	/// The area a HUD is laid out in, in unscaled ("prescaled") units: the table client area grown
	/// by a gap on every side. The view is drawn at this size and then scaled by ScaleX/ScaleY.
	/// </summary>
	public class HudTableArea
	{
		public double ScaleX = 1;
		public double ScaleY = 1;

		public double PrescaledGapX;
		public double PrescaledGapY;

		/// <summary>
		/// The table client area plus one gap on each side.
		/// </summary>
		public Rect PrescaledArea;

		/// <summary>
		/// PrescaledArea without the gaps, that is the table client area in unscaled units.
		/// </summary>
		public Rect PrescaledClientArea => new Rect(
			PrescaledArea.Left + PrescaledGapX,
			PrescaledArea.Top + PrescaledGapY,
			System.Math.Max(0, PrescaledArea.Width - 2 * PrescaledGapX),
			System.Math.Max(0, PrescaledArea.Height - 2 * PrescaledGapY));

		public Size PrescaledClientAreaSize => PrescaledClientArea.Size;
	}
}
