/*
 * Builds a WPN-format hand history from a live LiveHandActions record and returns the
 * StringBuilder rather than a string. Header, seats, antes, blinds and dealt-card lines all come
 * from StartHandLive. The action list is then written in recorded order: a DealLive adds a street
 * header and remembers the board, an ActionLive adds a player action, and a SummaryLive adds
 * uncalled bets and the summary block. The end-time line is appended whether or not a summary was
 * seen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using CalsaLiaLive.HandHistoryConverter;
using CalsaLiaLive.LiveActions;
using CalsaLiaLive;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
	/// <summary>
	/// Конвертирует EntriesData в строку WPN Hand History.
	/// </summary>
	public class WPNLiveHhConverter : ILiveActionHhConverter
	{
		private readonly String tablePrefix;

		/// <summary>
		/// Live PokerMaster hands are written in WPN format with the table name after the room's
		/// abbreviation and "_" (e.g. "PM_77"), as WPNHandToHhConverter does.
		/// </summary>
		public WPNLiveHhConverter()
		{
			tablePrefix = Rooms.PokerMaster.ToAbbreviation() + "_";
		}

		/// <summary>
		/// Конвертирует EntriesData в строку WPN Hand History.
		/// </summary>
		/// <returns>Раздача в формате WPN.</returns>
		public StringBuilder Convert(LiveHandActions liveHandActions)
		{
			StringBuilder sb = new StringBuilder();

			StartHandLive startHand = liveHandActions.StartHandLive;
			sb.AppendLine(string.Format("Game started at: {0}", startHand.Date.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
			sb.AppendLine(string.Format("Game ID: {0} {1}/{2} {3}{4} ({5}) {6}-max", startHand.GameNumber, startHand.SBAmount.ToStringInv(), startHand.BBAmount.ToStringInv(), tablePrefix, startHand.TableName, startHand.IsOmaha ? "Omaha" : "Hold'em", startHand.TableSize));
			sb.AppendLine(string.Format("Seat {0} is the button", startHand.GetDealerSeatNmb()));
			// Seat lines follow the order of startHand.Seats, and the later card and summary loops
			// use the same order.
			foreach (PlayerSeatInfoLive playerSeatInfo in startHand.Seats)
			{
				sb.AppendLine(
					String.Format("Seat {0}: {1} ({2}).", playerSeatInfo.SeatNmb, playerSeatInfo.Nickname, (playerSeatInfo.Stacksize).ToStringInv())
				);
			}
			if (startHand.Ante > 0d)
			{
				foreach (var foo in startHand.Seats)
				{
					// The ante is written with the invariant culture, like the blinds.
					sb.AppendLine(String.Format("Player {0} ante ({1})", foo.Nickname, startHand.Ante.ToString(CultureInfo.InvariantCulture)));
				}
			}
			sb.AppendLine(String.Format("Player {0} has small blind ({1})", startHand.GetSmallBlind().Nickname, startHand.SBAmount.ToStringInv()));
			sb.AppendLine(String.Format("Player {0} has big blind ({1})", startHand.GetBigBlind().Nickname, startHand.BBAmount.ToStringInv()));
			if (startHand.HasStraddle == true)
			{
				sb.AppendLine($"Player {startHand.GetStraddlePoster().Nickname} straddle ({startHand.Straddle.ToStringInv()})");
			}

			foreach (PlayerSeatInfoLive seatInfo in startHand.Seats)
			{
				// PocketCards is a plain string cut in two-character slices, so "AhJs" gives "Ah"
				// and "Js". The Omaha choice here comes from liveHandActions.IsOmaha, while the
				// Game ID line uses startHand.IsOmaha.
				if (seatInfo.IsHero == true
					&& seatInfo.PocketCards != null)
				{
					sb.AppendLine(String.Format("Player {0} received card: [{1}]", seatInfo.Nickname, seatInfo.PocketCards.Substring(0, 2)));
					sb.AppendLine(String.Format("Player {0} received card: [{1}]", seatInfo.Nickname, seatInfo.PocketCards.Substring(2, 2)));
					if (liveHandActions.IsOmaha == true)
					{
						sb.AppendLine(String.Format("Player {0} received card: [{1}]", seatInfo.Nickname, seatInfo.PocketCards.Substring(4, 2)));
						sb.AppendLine(String.Format("Player {0} received card: [{1}]", seatInfo.Nickname, seatInfo.PocketCards.Substring(6, 2)));
					}
				}
				else
				{
					sb.AppendLine(String.Format("Player {0} received a card.", seatInfo.Nickname));
					sb.AppendLine(String.Format("Player {0} received a card.", seatInfo.Nickname));
					if (liveHandActions.IsOmaha == true)
					{
						sb.AppendLine(String.Format("Player {0} received a card.", seatInfo.Nickname));
						sb.AppendLine(String.Format("Player {0} received a card.", seatInfo.Nickname));
					}
				}
			}

			Street boardStreet = Street.INVALID;
			String boardCards = null;
			var allinPlayers = new List<String>();
			// Each entry is written as it is met, so output order follows the recorded action
			// order.
			foreach (ILiveAction liveAction in liveHandActions.Actions)
			{
				if (liveAction is DealLive dealLive)
				{
					boardStreet = dealLive.Street;
					String boardCardsStr = String.Format("*** {0} ***", boardStreet.ToString().ToUpper());
					// Every street other than Flop and Turn takes the final branch, which prints
					// TurnBoard followed by StreetCards.
					if (boardStreet == Street.Flop)
					{
						boardCardsStr += String.Format(": [{0}]", dealLive.Board.SplitCards(" "));
					}
					else if (boardStreet == Street.Turn)
					{
						boardCardsStr += String.Format(": [{0}] [{1}]", dealLive.FlopBoard.SplitCards(" "), dealLive.StreetCards);
					}
					else
					{
						boardCardsStr += String.Format(": [{0}] [{1}]", dealLive.TurnBoard.SplitCards(" "), dealLive.StreetCards);
					}

					sb.AppendLine(boardCardsStr);

					// This keeps the board from the latest deal only. If no DealLive comes before
					// the summary, it stays null and no Board line is written.
					boardCards = dealLive.Board;
				}
				else if (liveAction is CalsaLiaLive.ActionLive action)
				{
					// Actions carry only a seat number, so the nickname is looked up through
					// startHand.GetNickname.
					String actionStr = String.Format("Player {0} {1}s", startHand.GetNickname(action.SeatNmb), action.Type.ToString().ToLower());

					if (action.Amount.HasValue && !action.Amount.Value.IsAlmostZero())
					{
						// A raise prints RaiseAmountDifference, and other types print Amount.
						// Nothing is appended when Amount is null or almost zero.
						actionStr += String.Format(" ({0})", (action.Type == ActionType.Raise) ? action.RaiseAmountDifference.Value.ToStringInv() : action.Amount.Value.ToStringInv());
					}

					sb.AppendLine(actionStr);

					if (action.Type == ActionType.Allin)
					{
						allinPlayers.Add(startHand.GetNickname(action.SeatNmb));
					}
				}
				else if (liveAction is SummaryLive summary)
				{
					//<Uncalled>
					foreach (SummaryPlayerInfoLive player in summary.SummaryPlayerInfos.Where(x => x.ReturnedBet != null && x.ReturnedBet > 0))
					{
						// This skips tiny positive returns that passed the Where filter.
						if (!player.ReturnedBet.HasValue || player.ReturnedBet.Value.IsAlmostZero())
						{
							continue;
						}
						sb.AppendLine($"Uncalled bet ({player.ReturnedBet.Value.ToString(CultureInfo.InvariantCulture)}) returned to {startHand.GetNickname(player.SeatNmb)}");
					}
					//</Uncalled>

					sb.AppendLine("------ Summary ------");
					sb.AppendLine(String.Format("Pot: {0}. Rake 0", summary.FinalPot.ToStringInv()));

					if (boardCards != null)
					{
						sb.AppendLine("Board: [" + boardCards.SplitCards(" ") + "]");
					}

					String showCards;
					foreach (PlayerSeatInfoLive seat in startHand.Seats)
					{
						// showCards starts as null, and C# string concatenation treats null as
						// empty, so the first += yields only the appended text.
						showCards = null;
						if (seat.IsHero)
						{
							showCards += "*";
						}

						if (seat.PocketCards != null)
						{
							showCards += String.Format("Player {0} shows: [{1}].", seat.Nickname, seat.PocketCards.SplitCards(" "));
						}
						else
						{
							showCards += String.Format("Player {0} doesn't show cards.", seat.Nickname);
						}

						// FindPlayerInfo may give null for a seat, and then Collects prints 0.
						// Bets and Wins are always the literal 0 here.
						var playerInfo = summary.FindPlayerInfo(seat.SeatNmb);
						showCards += String.Format(" Bets: 0. Collects: {0}. Wins: 0", (playerInfo?.PotWon ?? 0d).ToString(CultureInfo.InvariantCulture));

						sb.AppendLine(showCards);
					}
				}
			}

			sb.AppendLine(String.Format("Game ended at: {0}", startHand.Date.ToString("yyyy/MM/dd HH:mm:ss",
				CultureInfo.InvariantCulture)));

			return sb;
		}
	}
}
