// Test-only stand-in for the brush, colour and font types of WPF's PresentationCore (see PresentationCore.csproj).
namespace System.Windows.Media
{
	public struct Color
	{
		public byte A { get; set; }

		public byte R { get; set; }

		public byte G { get; set; }

		public byte B { get; set; }

		public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };

		public static Color FromRgb(byte r, byte g, byte b) => FromArgb(0xFF, r, g, b);

		public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
	}

	public abstract class Brush
	{
		public void Freeze() { }
	}

	public sealed class BrushConverter
	{
		/// <summary>
		/// Reads "#RRGGBB" and "#AARRGGBB".
		/// </summary>
		public object ConvertFromString(string value)
		{
			var argb = Convert.ToUInt32(value.TrimStart('#'), 16);
			if (value.Length == 7)
				argb |= 0xFF000000;
			return new SolidColorBrush(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
		}
	}

	public sealed class SolidColorBrush : Brush
	{
		public SolidColorBrush(Color color)
		{
			Color = color;
		}

		public Color Color { get; }
	}

	public static class Brushes
	{
		public static SolidColorBrush White { get; } = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));

		public static SolidColorBrush Transparent { get; } = new SolidColorBrush(Colors.Transparent);
	}

	public static class Colors
	{
		public static Color Transparent => Color.FromArgb(0, 0xFF, 0xFF, 0xFF);

		public static Color Black => Color.FromRgb(0, 0, 0);

		public static Color Gray => Color.FromRgb(0x80, 0x80, 0x80);

		public static Color Red => Color.FromRgb(0xFF, 0, 0);

		public static Color Yellow => Color.FromRgb(0xFF, 0xFF, 0);

		public static Color Lime => Color.FromRgb(0, 0xFF, 0);

		public static Color Cyan => Color.FromRgb(0, 0xFF, 0xFF);

		public static Color Blue => Color.FromRgb(0, 0, 0xFF);

		public static Color Magenta => Color.FromRgb(0xFF, 0, 0xFF);
	}

	public abstract class GradientBrush : Brush
	{
		public GradientStopCollection GradientStops { get; } = new GradientStopCollection();
	}

	public sealed class LinearGradientBrush : GradientBrush
	{
		public LinearGradientBrush() { }

		public LinearGradientBrush(Color startColor, Color endColor, Point startPoint, Point endPoint)
		{
			GradientStops.Add(new GradientStop(startColor, 0));
			GradientStops.Add(new GradientStop(endColor, 1));
			StartPoint = startPoint;
			EndPoint = endPoint;
		}

		public Point StartPoint { get; set; }

		public Point EndPoint { get; set; }
	}

	public sealed class GradientStop
	{
		public GradientStop(Color color, double offset)
		{
			Color = color;
			Offset = offset;
		}

		public Color Color { get; }

		public double Offset { get; }
	}

	public sealed class GradientStopCollection
	{
		private readonly Collections.Generic.List<GradientStop> _stops = new Collections.Generic.List<GradientStop>();

		public void Add(GradientStop stop) => _stops.Add(stop);
	}

	public class FontFamily
	{
		public FontFamily(Uri baseUri, string familyName)
		{
			BaseUri = baseUri;
			Source = familyName ?? throw new ArgumentNullException(nameof(familyName));
		}

		public Uri BaseUri { get; }

		public string Source { get; }
	}
}
