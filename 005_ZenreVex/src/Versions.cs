namespace ZenreVex
{
	/// <summary>
	/// The edition this build belongs to. This is the regular build, not the premium one (premium
	/// builds count no hands for the HUD hands counters).
	/// </summary>
	public static class Versions
	{
		public const bool IsPremium = false;
	}
}
