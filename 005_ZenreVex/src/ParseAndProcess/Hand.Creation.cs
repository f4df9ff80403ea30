using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using CalsaLiaLive;
using static Common.Workflow;

namespace ZenreVex.ParseAndProcess
{
	public partial class Hand
	{
		static Hand()
		{
			// With no statistics to ask, nobody counts as a regular.
			regHelper = new RegHelper_EveryoneFish();
		}

		public Hand()
		{
			InitCollections();
		}

		/// <summary>
		/// Starts the per-hand collections that processing fills.
		/// </summary>
		private void InitCollections()
		{
			FoldedPlayers = new List<PlayerInHand>();
			DicNickname_IsReg = new Dictionary<string, bool>();
			if (StreetDatas == null)
				StreetDatas = new List<StreetData>();
			if (Players == null)
				Players = new List<PlayerInHand>();
		}

		/// <summary>
		/// A processed hand keeps its stakes and table settings when it is initialized again.
		/// </summary>
		private bool KeepsSettingsOnInitialize()
		{
			return IsProcessed;
		}

		#region Creation

		public static Hand FromHandHistory(string hh, IList<string> strokes = null, IRegHelper reg = null, Rooms? room = null, bool isHero = true, bool logErrors = true)
		{
			if (string.IsNullOrWhiteSpace(hh))
				return null;

			return FromHandHistory(new StringBuilder(hh), strokes, reg, room, isHero, logErrors);
		}

		/// <summary>
		/// Parses the hand history (by the given room's format, or by the format found in the
		/// text), builds the hand and processes it. The hero the text names is kept whatever isHero
		/// says: auto import passes false, and the hands it publishes give the HUD its hero names.
		/// Returns null when the text cannot be parsed or processed; the failure is logged unless
		/// logErrors is false.
		/// </summary>
		public static Hand FromHandHistory(StringBuilder hh, IList<string> strokes = null, IRegHelper reg = null, Rooms? room = null, bool isHero = true, bool logErrors = true)
		{
			if (hh == null)
				return null;

			try
			{
				HandParseResult parseResult = parseHelper.Parse(hh, strokes ?? hh.GetStrokes(), room);

				Hand hand = FromParseResult(parseResult);
				hand.Process(reg ?? Workflow.Get<IRegHelper>() ?? regHelper);
				return hand;
			}
			catch (Exception ex)
			{
				if (logErrors)
					LogSessions.Main.LogExceptionUnique("in Hand.FromHandHistory", ex is HandParsingException || ex is HandProcessingException ? ex : new HandParsingException(hh.ToString(), ex));
				return null;
			}
		}

		/// <summary>
		/// The hand of the hand history, parsed (by the given room's format, or by the format found
		/// in the text) but not processed yet, so its actions can still be cut before Process.
		/// Throws when the text cannot be parsed.
		/// </summary>
		public static Hand FromHandHistoryUnprocessed(StringBuilder hh, Rooms? room = null)
		{
			try
			{
				return FromParseResult(parseHelper.Parse(hh, hh.GetStrokes(), room));
			}
			catch (Exception ex) when (!(ex is HandParsingException))
			{
				throw new HandParsingException(hh.ToString(), ex);
			}
		}

		/// <summary>
		/// A hand read back from the database: the room is known, and the id is kept. Throws when
		/// the text cannot be parsed or processed.
		/// </summary>
		public static Hand FromDatabaseHh(int hhId, Rooms room, string hh)
		{
			var sb = new StringBuilder(hh);
			Hand hand;
			try
			{
				hand = FromParseResult(parseHelper.Parse(sb, sb.GetStrokes(), room));
			}
			catch (Exception ex) when (!(ex is HandParsingException))
			{
				throw new HandParsingException(hh, ex);
			}

			hand.IdInDatabase = hhId;
			hand.Process(Workflow.Get<IRegHelper>() ?? regHelper);
			return hand;
		}

		/// <summary>
		/// A PartyPoker hand read from the table while it is being played; null when the text
		/// cannot be read. The hand is not processed.
		/// </summary>
		public static Hand FromPartyPokerDynamicHhOrCatch(string hh, IRegHelper reg, IntPtr tableHwnd)
		{
			try
			{
				var sb = new StringBuilder(hh);
				var hand = FromParseResult(new PartyPokerParser(true).Parse(sb, sb.GetStrokes()));
				hand.TableHwnd = tableHwnd;
				hand.IsDynamic = true;
				hand.IsPartial = true;
				return hand;
			}
			catch (Exception ex)
			{
				LogSessions.Main.LogExceptionUnique("in Hand.FromPartyPokerDynamicHhOrCatch", new HandParsingException(hh, ex));
				return null;
			}
		}

		/// <summary>
		/// An empty live hand with the table, stakes and seated players of the hand start.
		/// </summary>
		public static Hand FromStartHandLive(StartHandLive startHandLive)
		{
			var hand = new Hand
			{
				Room = (Rooms)startHandLive.RoomId,
				HhFormatRoom = (Rooms)startHandLive.RoomId,
				GameNumber = startHandLive.GameNumber,
				DatePlayed = startHandLive.Date,
				TableName = startHandLive.TableName,
				TableSize = startHandLive.TableSize,
				SBAmount = startHandLive.SBAmount,
				BBAmount = startHandLive.BBAmount,
				Ante = startHandLive.Ante,
				Straddle = startHandLive.Straddle,
				Currency = startHandLive.Currency.ToCurrencies(),
				IsTourney = startHandLive.IsTourney,
				IsOmaha = startHandLive.IsOmaha,
				IsLimit = startHandLive.IsLimit,
				IsZoom = startHandLive.IsZoom,
				IsCap = startHandLive.IsCap,
				IsPotLimit = startHandLive.IsPotLimit,
				IsLive = true,
				ButtonSeatNmb = startHandLive.GetDealerSeatNmb(),
				Players = startHandLive.Seats.ToList(PlayerInHand.FromPlayerInfoLive),
				StreetDatas = new List<StreetData>()
			};

			hand.Players.ForEach(x => x.FillBlinds(hand.SBAmount, hand.BBAmount, hand.Ante));

			PlayerInHand hero = hand.Players.FirstOrDefault(x => x.IsHero);
			if (hero != null)
			{
				hand.HasHero = true;
				hand.Heroname = hero.Nickname;
				hand.HeroPlayer = hero;
			}

			hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand) ?? GameTypeOption.Unrecognized;
			return hand;
		}

		/// <summary>
		/// The live state of a hand, processed so far as it has been played.
		/// </summary>
		public static Hand FromHandStateLive(HandStateLive handStateLive)
		{
			Hand hand = handStateLive.ToHandUnprocessed();
			hand.Players.ForEach(x => x.FillBlinds(hand.SBAmount, hand.BBAmount, hand.Ante));
			hand.Process(Workflow.Get<IRegHelper>() ?? regHelper);
			return hand;
		}

		/// <summary>
		/// Builds the hand from a parse result: copies the parsed data, takes the blinds and antes
		/// from the players' stacks and finds the game type.
		/// </summary>
		private static Hand FromParseResult(HandParseResult parseResult)
		{
			var hand = new Hand();
			hand.ParseResult = parseResult;
			hand.Initialize(parseResult);

			foreach (PlayerInHand player in hand.Players)
			{
				player.FillBlinds(hand.SBAmount, hand.BBAmount, hand.Ante);
				// A small blind posted out of queue is dead money in the pot.
				player.PostedBlindAmount = player.PostedSmallBlindOutOfQueue ? hand.SBAmount : 0;
			}

			hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand) ?? GameTypeOption.Unrecognized;
			return hand;
		}

		/// <summary>
		/// The table size when the history does not name it: the smallest usual size that holds
		/// the highest seat number and every player.
		/// </summary>
		private int EstimateTableSize(HandParseResult r)
		{
			int needed = Math.Max(r.PlayersParseData.Count, r.PlayersParseData.Count == 0 ? 0 : r.PlayersParseData.Max(x => x.SeatNmb));
			foreach (int size in new[] { 2, 3, 4, 6, 8, 9, 10 })
			{
				if (size >= needed)
					return size;
			}

			return needed;
		}

		#endregion

		#region Processing helpers

		/// <summary>
		/// Removes, with their actions, every action from the given one to the end of the hand;
		/// the given action itself is kept unless including is true.
		/// </summary>
		private void RemoveActionUntil(ActionInHand lastAction, bool including)
		{
			bool found = false;
			foreach (StreetData streetData in StreetDatas.ToList())
			{
				if (!found)
				{
					int index = streetData.Actions.IndexOf(lastAction);
					if (index == -1)
						continue;

					found = true;
					int from = including ? index : index + 1;
					streetData.Actions.RemoveRange(from, streetData.Actions.Count - from);
					continue;
				}

				// Streets after the one with the action are dropped altogether.
				StreetDatas.Remove(streetData);
			}
		}

		/// <summary>
		/// Cash-game players who sit out without posting or acting take no part in the hand. A
		/// sitting-out hero is kept aside in HeroPlayerSitOuted.
		/// </summary>
		private void RemoveSitoutedPlayers()
		{
			var actors = new HashSet<string>(GetAllActions().Select(x => x.Nickname));
			foreach (PlayerInHand player in Players.Where(p => p.IsSittingOut && !p.PostedAnyBlind && !p.PostedStraddle && !actors.Contains(p.Nickname)).ToList())
			{
				Players.Remove(player);
				if (player == HeroPlayer)
				{
					HeroPlayerSitOuted = player;
					HeroPlayer = null;
					HasHero = false;
					Heroname = null;
				}
			}
		}

		/// <summary>
		/// What the player put into the pot over the whole hand, antes left out since they are
		/// not matched by other bets.
		/// </summary>
		private double GetTotalBetInHand(PlayerInHand player)
		{
			return (player.InvestmentInHand - player.PostedAnteAmount).RoundDeviation();
		}

		/// <summary>
		/// The chips the player's own blinds, antes and actions take out of the stack over the
		/// whole hand, as read from the hand history.
		/// </summary>
		private double GetMaxBetInHand(PlayerInHand player)
		{
			double total = player.PostedAnteAmount + player.PostedBigBlindAmount + player.PostedSmallBlindAmount;
			if (player.PostedBigBlindOutOfQueue)
				total += BBAmount;
			if (player.PostedSmallBlindOutOfQueue)
				total += SBAmount;
			if (player.PostedStraddle)
				total += Straddle;

			foreach (StreetData streetData in StreetDatas)
			{
				// Blinds count toward the preflop bet; a raise amount is the player's street total.
				double streetBet = streetData.Street == Streets.Preflop
					? player.PostedBigBlindAmount + player.PostedSmallBlindAmount + (player.PostedStraddle ? Straddle : 0)
					: 0;
				double streetStart = streetBet;
				foreach (ActionInHand action in streetData.Actions.Where(x => x.Nickname == player.Nickname))
				{
					if (action.Type == ActionTypes.Raise)
						streetBet = Math.Max(streetBet, action.Amount);
					else
						streetBet += action.Amount;
				}

				total += streetBet - streetStart;
			}

			return total.RoundDeviation();
		}

		/// <summary>
		/// The stack left after the given bet, never below zero.
		/// </summary>
		private double GetRemainingStacksize(PlayerInHand player, double bet)
		{
			return Math.Max(0, player.InitialStacksize - bet).RoundDeviation();
		}

		/// <summary>
		/// The next action, after the given one, by another player who put money in voluntarily.
		/// </summary>
		private ActionInHand GetNextVpipedVillainAction(ActionInHand action, List<ActionInHand> actions)
		{
			int index = actions.IndexOf(action);
			for (int i = index + 1; i < actions.Count; i++)
			{
				ActionInHand next = actions[i];
				if (next.Nickname != action.Nickname && FindPlayer(next.Nickname)?.DidVpip == true)
					return next;
			}

			return null;
		}

		/// <summary>
		/// Usual starting stacks, in big blinds, that players buy in for.
		/// </summary>
		private static readonly double[] strategyStacksInBb = { 20, 25, 40, 50, 100, 200 };

		/// <summary>
		/// The usual starting stack nearest to the given stack.
		/// </summary>
		private double GetNearestStackStrategyStacksize(double stacksize)
		{
			return strategyStacksInBb.Select(x => x * BBAmount).WithMinValue(x => Math.Abs(x - stacksize));
		}

		private PlayerInHand FindPlayerOnSmallBlind()
		{
			return Players.FirstOrDefault(p => p.Position == Positions.SB);
		}

		/// <summary>
		/// When the previous street ended on an all-in that this player, still holding chips,
		/// never answered, the call the history leaves out is added to that street.
		/// </summary>
		private void AddAllinCallAction(StreetData streetData, KeyValuePair<string, CurrentActionData> kv)
		{
			StreetData previous = StreetDatas.PreviousTo(streetData);
			if (previous == null || previous.Actions.Count == 0 || kv.Value.Stacksize < 0.01)
				return;

			ActionInHand lastAllin = previous.Actions.LastOrDefault(a => a.IsAllin && (a.Type == ActionTypes.Bet || a.Type == ActionTypes.Raise));
			if (lastAllin == null || lastAllin.Nickname == kv.Key)
				return;

			int allinIndex = previous.Actions.IndexOf(lastAllin);
			if (previous.Actions.Skip(allinIndex + 1).Any(a => a.Nickname == kv.Key))
				return;

			double amount = Math.Min(lastAllin.AmountToCall + lastAllin.AmountInvestedByAction, kv.Value.Stacksize).RoundDeviation();
			var call = new ActionInHand(new ActionParsedData { Nickname = kv.Key, Type = ActionTypes.Call, Amount = amount, IsAllin = amount >= kv.Value.Stacksize - 0.01, Street = previous.Street })
			{
				Position = kv.Value.Player.Position,
				IsAllin = amount >= kv.Value.Stacksize - 0.01
			};

			previous.Actions.Add(call);
			kv.Value.Stacksize = (kv.Value.Stacksize - amount).RoundDeviation();
			kv.Value.Player.InvestmentInHand += amount;
			kv.Value.Player.DidVpip |= previous.Street == Streets.Preflop;
			if (call.IsAllin)
				kv.Value.Player.AllinStreet = previous.Street;
		}

		/// <summary>
		/// What the player must add to match the largest bet on the street, limited by the stack.
		/// </summary>
		private double CalcAction_AmountToCall(string nickname, Dictionary<string, CurrentActionData> currentActionDatas)
		{
			CurrentActionData own = currentActionDatas[nickname];
			double maxBet = currentActionDatas.Values.Max(x => x.BetAmount);
			return Math.Max(0, Math.Min(maxBet - own.BetAmount, own.Stacksize)).RoundDeviation();
		}

		/// <summary>
		/// The player's latest action so far, or null before the first one.
		/// </summary>
		private ActionInHand GetPreviousAction(Dictionary<string, List<ActionInHand>> playersActions, string nickname)
		{
			return GetNoneFoldActionIsntSetting(playersActions, nickname);
		}

		/// <summary>
		/// Fills the all-in expectation of a showdown player: the gap between the expected and the
		/// real share of the pot, and the chance to win.
		/// </summary>
		private void CalcEvInBbAndClassifyPlayer(PlayerInHand player)
		{
			if (player.AllInEvInHand == null)
				return;

			player.AllInEvDiff = (player.AllInEvInHand.Value - player.PotWonAtSd).RoundDeviation();
		}

		#endregion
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

		public HandLightParseResult()
		{
		}

		public HandLightParseResult(Rooms room, StringBuilder hh)
		{
			Room = room;
			HH = hh;
		}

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
