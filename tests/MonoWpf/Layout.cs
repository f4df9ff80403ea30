// Test-only stand-in for the layout types of WPF's PresentationFramework (see PresentationFramework.csproj).
namespace System.Windows
{
	public enum HorizontalAlignment { Left, Center, Right, Stretch }

	public enum VerticalAlignment { Top, Center, Bottom, Stretch }

	public enum TextAlignment { Left, Right, Center, Justify }

	public enum GridUnitType { Auto, Pixel, Star }

	public struct Thickness
	{
		public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }

		public Thickness(double left, double top, double right, double bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public double Left { get; set; }

		public double Top { get; set; }

		public double Right { get; set; }

		public double Bottom { get; set; }

		public bool Equals(Thickness other) => Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;
	}

	public struct CornerRadius
	{
		public double TopLeft, TopRight, BottomRight, BottomLeft;
	}
}
