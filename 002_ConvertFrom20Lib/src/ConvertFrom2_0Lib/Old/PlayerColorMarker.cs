using System;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// The colour marker a user gave a player in 2.0, one XML file per player
	/// (ColorMarkers\*.cm).
	/// </summary>
	[Serializable]
	public class PlayerColorMarker
	{
		public NicknameRoom Player;

		public ColorMarker ColorMarker;
	}
}
