using System;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// A 2.0 colour marker (stored as XML): its colour, description and whether it marks regulars.
	/// </summary>
	[Serializable]
	public class ColorMarker
	{
		public Guid Id;

		public string Color { get; set; }

		public string Description { get; set; }

		public bool IsReg { get; set; }
	}
}
