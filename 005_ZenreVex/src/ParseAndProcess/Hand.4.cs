using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.BusinessLogic;
using ZenreVex.Poker;
using Hand2NoteLive;
using Hand2NoteLive.BusinessLogic;
using Hand2NoteLive.GeneratorSet;

namespace ZenreVex.ParseAndProcess
{
	public partial class Hand
	{
	}

	public class ActionParsedData
	{
		public string Nickname { get; set; }
		public double? Amount { get; set; }
		public bool? IsAllin { get; set; }
		public ActionTypes? Type { get; set; }
		public Streets Street { get; set; }
		public bool? IsCapped { get; set; }

		public override string ToString()
		{
			// Null interpolates as empty, so actions that are not all-in keep a double space
			// before the street.
			return $"{Nickname} {(Type.HasValue ? Type.Value.ToShortAbr() : "null")} {(IsAllin == true ? "AI" : null)} {Street.ToLongAbbr()}";
		}
	}

	public class HandLightParseResult
	{
		public StringBuilder HH { get; set; }
		public Rooms Room { get; set; }
		public long GameNumber { get; set; }
		public DateTime? DatePlayed { get; set; }
		public List<PlayerLightParseData> PlayersParseData;
		public Rooms? HhFormatRoom { get; set; }

		public PlayerLightParseData GetPlayerData(string nickname)
		{
			// Exact, case-sensitive match that returns the first player or null. Throws if
			// PlayersParseData was never set.
			return PlayersParseData.FirstOrDefault(x => x.Nickname == nickname);
		}

		public static HandLightParseResult FromLiveHand(Hand hand, StringBuilder hh)
		{
			if (hand == null)
				throw new ArgumentNullException(nameof(hand));

			if (hh == null)
				throw new ArgumentNullException(nameof(hh));
			
			// HH keeps the caller's StringBuilder, so later edits to it show here. HhFormatRoom
			// stays null.
			return new HandLightParseResult()
			{
				HH = hh,
				Room = hand.Room,
				GameNumber = hand.GameNumber,
				DatePlayed = hand.DatePlayed,
				PlayersParseData = hand.Players.Select(x => PlayerLightParseData.FromLivePlayerInfo(x, hand)).ToList()
			};
		}
	}
}
