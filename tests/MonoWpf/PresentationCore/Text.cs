// Test-only stand-in for the font weight types of WPF's PresentationCore (see PresentationCore.csproj).
namespace System.Windows
{
	public struct FontWeight
	{
		// Kept as the distance from Normal (400), as WPF does, so that the default value is Normal.
		private readonly int _weight;

		private FontWeight(int weight)
		{
			_weight = weight - 400;
		}

		public static FontWeight FromOpenTypeWeight(int weightValue) => new FontWeight(weightValue);

		public int ToOpenTypeWeight() => _weight + 400;

		public override string ToString()
		{
			switch (ToOpenTypeWeight())
			{
				case 400: return "Normal";
				case 700: return "Bold";
				default: return ToOpenTypeWeight().ToString();
			}
		}
	}

	public static class FontWeights
	{
		public static FontWeight Normal => FontWeight.FromOpenTypeWeight(400);

		public static FontWeight SemiBold => FontWeight.FromOpenTypeWeight(600);

		public static FontWeight Bold => FontWeight.FromOpenTypeWeight(700);
	}
}
