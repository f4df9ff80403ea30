using System;
using System.Collections.Generic;
using System.Linq;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// The 2.0 colour markers users can put on players (Config\colorMarkers.cg, XML).
	/// </summary>
	[Serializable]
	public class ConfigColorMarkers : IOldConvert<ZenreVex.Config.ConfigColorMarkers>
	{
		public List<ColorMarker> ColorMarkers = new List<ColorMarker>();

		/// <summary>
		/// The same markers, ids included, so the converted player markers still point at them.
		/// </summary>
		public ZenreVex.Config.ConfigColorMarkers Convert()
		{
			var converter = new ColorMarkersConverter();
			return new ZenreVex.Config.ConfigColorMarkers
			{
				ColorMarkers = ColorMarkers.Select(converter.ConvertColorMarker).ToList()
			};
		}
	}
}
