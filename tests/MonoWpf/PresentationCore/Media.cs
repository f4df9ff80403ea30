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
	}

	public abstract class Brush { }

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
