/*
 * Builds a WPN-format hand history text from an already parsed Hand. It writes the hand in a fixed
 * order: header, seats, antes, blinds and straddle, dealt cards, then each street's board line and
 * actions. For a partial hand it stops there. Otherwise it adds uncalled bets, a summary with pot,
 * board and one result line per player, and an end-time line. The only state is the table-name
 * prefix set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
	public class WPNHandToHhConverter : IHandToHhConverter
	{
		private readonly String tablePrefix;

		/// <summary>
		/// Live PokerMaster hands are written in WPN format. Their table name starts with the
		/// room's abbreviation and "_" (e.g. "PM_77"), which is how the WPN parser reads such a
		/// text back as a PokerMaster hand.
		/// </summary>
		public WPNHandToHhConverter()
		{
			tablePrefix = Rooms.PokerMaster.ToAbbreviation() + "_";
		}

		/// <summary>Конвертирует ZenreVex.ParseAndProcess.Hand в строку WPN Hand History.</summary>
		/// <param name="hand">Раздача, которую нужно конвертировать.</param>
		/// <returns>Раздача в формате WPN.</returns>
		public String Convert(ZenreVex.ParseAndProcess.Hand hand)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine($"Game started at: {hand.DatePlayed.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)}");
			// For example, game 123 with blinds 0.5/1 at table "77" with 6 seats gives "Game ID:
			// 123 0.5/1 PM_77 (Hold'em) 6-max".
			sb.AppendLine($"Game ID: {hand.GameNumber} {hand.SBAmount.ToStringInv()}/{hand.BBAmount.ToStringInv()} {tablePrefix}{hand.TableName} ({(hand.IsOmaha ? "Omaha" : "Hold'em")}) {hand.TableSize}-max");
			sb.AppendLine($"Seat {hand.GetDealer().SeatNmb} is the button");
			foreach (PlayerInHand player in hand.Players)
			{
				sb.AppendLine($"Seat {player.SeatNmb}: {player.Nickname} ({player.InitialStacksize.ToStringInv()}).");
			}

			// Every player in hand.Players gets an ante line before the blind lines, whether or
			// not they post a blind.
			if (hand.Ante > 0d)
			{
				foreach (var player in hand.Players)
				{
					// The ante is formatted with ToStringInv, so its decimal separator matches
					// the blinds.
					sb.AppendLine(String.Format("Player {0} ante ({1})", player.Nickname, hand.Ante.ToStringInv()));
				}
			}

			sb.AppendLine($"Player {hand.GetSmallBlindPlayer().Nickname} has small blind ({hand.SBAmount.ToStringInv()})");
			sb.AppendLine($"Player {hand.GetBigBlindPlayer().Nickname} has big blind ({hand.BBAmount.ToStringInv()})");
			if (hand.HasStraddle == true)
			{
				sb.AppendLine($"Player {hand.GetStraddlePlayer().Nickname} straddle ({hand.Straddle.ToStringInv()})");
			}

			foreach (PlayerInHand player in hand.Players)
			{
				// The hero's known cards are cut from AbbreviationAhJs in two-character slices:
				// "AhJs" gives "Ah" then "Js". The Omaha branch also reads offsets 4 and 6, so it
				// needs an 8-character string. Every other player gets the same number of
				// anonymous "received a card." lines.
				if (player.IsHero && player.PocketCards != null)
				{
					sb.AppendLine(string.Format("Player {0} received card: [{1}]", player.Nickname, player.PocketCards?.AbbreviationAhJs.Substring(0, 2)));
					sb.AppendLine(string.Format("Player {0} received card: [{1}]", player.Nickname, player.PocketCards?.AbbreviationAhJs.Substring(2, 2)));
					if (hand.IsOmaha)
					{
						sb.AppendLine(string.Format("Player {0} received card: [{1}]", player.Nickname, player.PocketCards?.AbbreviationAhJs.Substring(4, 2)));
						sb.AppendLine(string.Format("Player {0} received card: [{1}]", player.Nickname, player.PocketCards?.AbbreviationAhJs.Substring(6, 2)));
					}
				}
				else
				{
					sb.AppendLine(string.Format("Player {0} received a card.", player.Nickname));
					sb.AppendLine(string.Format("Player {0} received a card.", player.Nickname));
					if (hand.IsOmaha)
					{
						sb.AppendLine(string.Format("Player {0} received a card.", player.Nickname));
						sb.AppendLine(string.Format("Player {0} received a card.", player.Nickname));
					}
				}
			}

			Streets boardStreet = Streets.Preflop;
			String boardCards = null;
			var allinPlayers = new List<String>();
			foreach (StreetData cActions in hand.StreetDatas)
			{
				boardStreet = cActions.Street;

				// The header comes from the enum name in upper case, so Streets.Turn becomes "***
				// TURN ***".
				String boardCardsStr = String.Format("*** {0} ***", boardStreet.ToString().ToUpper());

				if (boardStreet == Streets.Flop)
				{
					boardCardsStr += String.Format(": [{0}]", cActions.BoardCards.ToCardsString().SplitCards(" "));
				}
				else if (boardStreet == Streets.Turn)
				{
					// On the turn and river the earlier board is bracketed first and the new
					// street card follows in its own bracket.
					boardCardsStr += String.Format(": [{0}] [{1}]", cActions.BoardCards.FlopCards().ToCardsString().SplitCards(" "), cActions.BoardStreetCard);
				}
				else if (boardStreet == Streets.River)
				{
					boardCardsStr += String.Format(": [{0}] [{1}]", cActions.BoardCards.TurnCards().ToCardsString().SplitCards(" "), cActions.BoardStreetCard);
				}

				sb.AppendLine(boardCardsStr);

				// This is overwritten on each street, so after the loop it holds the last street's
				// board. If that street's BoardCards is null, the value stays null and the summary
				// omits the Board line.
				boardCards = cActions.BoardCards?.ToCardsString();

				foreach (ActionInHand action in cActions.Actions)
				{
					// The verb is the action type in lower case plus "s", so a Call by X reads
					// "Player X calls".
					String actionStr = "Player {0} {1}s";

					actionStr = String.Format(actionStr, action.Nickname, action.Type.ToString().ToLower());

					if (!action.Amount.IsAlmostZero())
					{
						// A raise prints AmountInvestedByAction, and every other type prints
						// Amount. An amount is appended only when Amount is not almost zero.
						actionStr += String.Format(" ({0})", action.Type == ActionTypes.Raise ? action.AmountInvestedByAction.ToStringInv() : action.Amount.ToStringInv());
					}

					sb.AppendLine(actionStr);

					if (action.Type == ActionTypes.Allin)
					{
						allinPlayers.Add(action.Nickname);
					}
				}
			}

			// A partial hand ends after its actions, with no uncalled-bet lines, summary or "Game
			// ended" line.
			if (hand.IsPartial)
			{
				return sb.ToString();
			}

			//<Uncalled>
			foreach (PlayerInHand player in hand.Players.Where(x => x.ReturnedBet > 0d))
			{
				// The Where filter passes any positive ReturnedBet, and this check also drops tiny
				// positive values.
				if (player.ReturnedBet.IsAlmostZero())
				{
					continue;
				}
				sb.AppendLine($"Uncalled bet ({player.ReturnedBet.ToString(CultureInfo.InvariantCulture)}) returned to {player.Nickname}");
			}
			//</Uncalled>

			sb.AppendLine("------ Summary ------");
			sb.AppendLine(String.Format("Pot: {0}. Rake 0", hand.FinalPotSize.ToStringInv()));

			if (boardCards != null)
			{
				sb.AppendLine("Board: [" + boardCards.SplitCards(" ") + "]");
			}

			String showCards;
			foreach (var player in hand.Players)
			{
				showCards = "";

				if (player.IsHero)
				{
					// The hero's summary line is marked with a leading "*".
					showCards += "*";
				}

				if (player.PocketCards != null)
				{
					showCards += String.Format("Player {0} shows: [{1}].", player.Nickname, player.PocketCards?.AbbreviationAhJs.SplitCards(" "));
				}
				else
				{
					showCards += String.Format("Player {0} doesn't show cards.", player.Nickname);
				}

				// A negative result is written as a loss in absolute value: AmountWonInHand -12.5
				// gives "Loses: 12.5". Zero falls to the Wins branch.
				if (player.AmountWonInHand.IsLessZero())
				{
					showCards += String.Format(" Bets: {0}. Collects: {1}. Loses: {2}", player.InvestmentInHand.ToStringInv(), player.PotWonAtSd.ToStringInv(), Math.Abs(player.AmountWonInHand).ToStringInv());
				}
				else
				{
					showCards += String.Format(" Bets: {0}. Collects: {1}. Wins: {2}", player.InvestmentInHand.ToStringInv(), player.PotWonAtSd.ToStringInv(), player.AmountWonInHand.ToStringInv());
				}

				sb.AppendLine(showCards);
			}

			// The end line reuses DatePlayed, so it shows the same time as the start line.
			sb.AppendLine($"Game ended at: {hand.DatePlayed.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)}");
			return sb.ToString();
		}
	}
}
