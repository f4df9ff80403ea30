using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using CalsaLiaLive.LiveActions;
using CalsaLiaLive.Traffic;
using Common;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.PokerMaster;
using ZenreVex.Poker;
using Street = CalsaLiaLive.Street;

namespace ZenreVex.Tests
{
	public class LiveTests
	{
		private static PMPlayerHandStateInfo Seat(string name, UserGameRoles role, UserGameStates state, long stack, long bet, string cards = null)
			=> new PMPlayerHandStateInfo { UserInfo = new UserInfo { Uuid = name[0], SShowID = name }, IsDealer = name == "Alice", EGameRoles = role, GameState = state, LRemainStacks = stack, BetAmount = bet, PoketCards = cards };

		// The PokerMaster client of Alice (uuid 'A') reports table 77, NL 1/2.
		private static SCGameRoomStateChange State(long game, HandStates handState, Street? street, string board, params PMPlayerHandStateInfo[] seats)
			=> new SCGameRoomStateChange
			{
				Uuid = 'A',
				HandStateInfo = new HandStateInfo
				{
					TableInfo = new TableInfo { TableId = 77, TableSize = 6, SmallBlind = 1, BigBlind = 2, GameType = GameRoomTypes.Holdem },
					FullGameNumber = game, HandState = handState, Street = street, Board = board, PlayerHandStateInfos = seats.ToList()
				}
			};

		// Hand 1001: Alice (button, hero, AhJs) calls 2, Bob (SB) raises to 6, Carl (BB) folds, Alice
		// calls; flop Kd7c2s: Bob bets 10, Alice folds. The server reports Bob's 24 chips back, his
		// uncalled bet included.
		private static List<SCGameRoomStateChange> Hand1001(bool withResult = true)
		{
			const UserGameRoles N = UserGameRoles.None, SB = UserGameRoles.SmallBlind, BB = UserGameRoles.BigBlind;
			const UserGameStates W = UserGameStates.None, R = UserGameStates.Raise, C = UserGameStates.Call, F = UserGameStates.Fold, B = UserGameStates.Bet;
			var states = new List<SCGameRoomStateChange>
			{
				State(1001, HandStates.NewBetting, null, null, Seat("Alice", N, W, 200, 0), Seat("Bob", SB, W, 200, 0), Seat("Carl", BB, W, 200, 0)),
				State(1001, HandStates.Preflop, Street.Preflop, null, Seat("Alice", N, W, 200, 0, "AhJs"), Seat("Bob", SB, W, 199, 1), Seat("Carl", BB, W, 198, 2)),
				State(1001, HandStates.Preflop, Street.Preflop, null, Seat("Alice", N, C, 198, 2, "AhJs"), Seat("Bob", SB, W, 199, 1), Seat("Carl", BB, W, 198, 2)),
				State(1001, HandStates.Preflop, Street.Preflop, null, Seat("Alice", N, C, 198, 2, "AhJs"), Seat("Bob", SB, R, 194, 6), Seat("Carl", BB, W, 198, 2)),
				State(1001, HandStates.Preflop, Street.Preflop, null, Seat("Alice", N, C, 198, 2, "AhJs"), Seat("Bob", SB, R, 194, 6), Seat("Carl", BB, F, 198, 2)),
				State(1001, HandStates.Preflop, Street.Preflop, null, Seat("Alice", N, C, 194, 6, "AhJs"), Seat("Bob", SB, R, 194, 6), Seat("Carl", BB, F, 198, 2)),
				State(1001, HandStates.Betting, Street.Flop, "Kd7c2s", Seat("Alice", N, W, 194, 0, "AhJs"), Seat("Bob", SB, W, 194, 0), Seat("Carl", BB, F, 198, 0)),
				State(1001, HandStates.Betting, Street.Flop, "Kd7c2s", Seat("Alice", N, W, 194, 0, "AhJs"), Seat("Bob", SB, B, 184, 10), Seat("Carl", BB, F, 198, 0)),
				State(1001, HandStates.Betting, Street.Flop, "Kd7c2s", Seat("Alice", N, F, 194, 0, "AhJs"), Seat("Bob", SB, B, 184, 10), Seat("Carl", BB, F, 198, 0)),
			};
			if (withResult)
			{
				var over = State(1001, HandStates.GameOver, Street.Flop, "Kd7c2s", Seat("Alice", N, F, 194, 0, "AhJs"), Seat("Bob", SB, W, 208, 0), Seat("Carl", BB, F, 198, 0));
				over.HandStateInfo.StGameResultInfo = new GameResultInfo { StGamePotResultInfo = new[] { new GamePotResultInfo { StUserWiner = new[] { new UserInfo { Uuid = 'B', SShowID = "Bob" } }, LUserPots = new long[] { 24 } } } };
				states.Add(over);
			}
			return states;
		}

		private static string Actions(Hand hand)
			=> string.Join(" | ", hand.StreetDatas.SelectMany(s => s.Actions.Select(a => $"{s.Street} {a.Nickname} {a.Type} {a.Amount}")));

		private const string ExpectedActions = "Preflop Alice Call 2 | Preflop Bob Raise 6 | Preflop Carl Fold 0 | Preflop Alice Call 4 | Flop Bob Bet 10 | Flop Alice Fold 0";

		private static string Players(Hand hand)
			=> string.Join(" | ", hand.Players.OrderBy(p => p.SeatNmb).Select(p => $"{p.SeatNmb} {p.Nickname} {p.InitialStacksize} {Enum.GetName(typeof(Positions), p.Position)}{(p.IsHero ? " hero " + p.PocketCards?.AbbreviationAhJs : "")}"));

		// The game flow yields the live hand after every state; only the last one is completed.
		private static PokerMasterGameFlowManager.HandleSCStateResult PlayHand1001()
		{
			var flow = new PokerMasterGameFlowManager();
			var results = Hand1001().SelectMany(s => flow.HandleSCState(s).ToList()).ToList();
			Assert.Equal(results.Count - 1, results.FindIndex(x => x.IsHandCompleted));
			return results.Last();
		}

		[Fact]
		public void PokerMasterStates_BecomeLiveHand_WrittenAsWpnTextThatParsesBack()
		{
			var last = PlayHand1001();
			Hand hand = last.Hand;
			Assert.Equal((1001L, Rooms.PokerMaster, 1.0, 2.0), (hand.GameNumber, hand.Room, hand.SBAmount, hand.BBAmount));
			Assert.Equal("1 Alice 200 BTN hero AhJs | 2 Bob 200 SB | 3 Carl 200 BB", Players(hand));
			Assert.Equal(ExpectedActions, Actions(hand));
			Assert.Equal(new[] { -6.0, 8.0, -2.0 }, hand.Players.OrderBy(p => p.SeatNmb).Select(p => p.AmountWonInHand));

			// The live actions extracted from the frames, written as WPN text and read back.
			HandStateLive state = last.HandState;
			var start = state.Info.ToStartHandLive();
			start.Seats = state.PlayersStatesSet.EnumeratePlayerStates.OrderBy(x => x.SeatNmb).Select(x =>
			{
				var seat = x.PlayerInfo.ToPlayerSeatInfoLive();
				seat.PocketCards = x.PocketCards?.AbbreviationAhJs;
				return seat;
			}).ToList();
			var liveActions = new LiveHandActions { StartHandLive = start, Actions = state.FramesSet.Frames.SelectMany(f => f.ExtractedActions).ToList() };
			string text = new WPNLiveHhConverter().Convert(liveActions).ToString();

			Hand back = Hand.FromHandHistory(text);
			Assert.NotNull(back);
			Assert.Equal((1001L, Rooms.PokerMaster, Currencies.Yuan, 1.0, 2.0), (back.GameNumber, back.Room, back.Currency, back.SBAmount, back.BBAmount));
			Assert.Equal(Players(hand), Players(back));
			Assert.Equal(ExpectedActions, Actions(back));
			Assert.Equal("Kd7c2s", back.StreetDatas.Last().BoardCards.ToCardsString());

			// Under a culture with a decimal comma both converters still write an ante of 0.5 and Bob's
			// 12.5 collected with a point, as they write the blinds, and the text reads back the same
			// (the reader would take a comma too, so the written text is what tells).
			var culture = Thread.CurrentThread.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				start.Ante = 0.5;
				liveActions.Actions.OfType<CalsaLiaLive.SummaryLive>().Single().FindPlayerInfo(2).PotWon = 12.5;
				Hand ReadChecked(string wpn)
				{
					Assert.Contains("Player Bob ante (0.5)", wpn);
					Assert.Contains("Collects: 12.5.", wpn);
					Hand read = Hand.FromHandHistory(wpn);
					Assert.Equal((0.5, 12.5), (read.Ante, read.FindPlayer("Bob").PotWonAtSd));
					return read;
				}
				ReadChecked(new WPNHandToHhConverter().Convert(ReadChecked(new WPNLiveHhConverter().Convert(liveActions).ToString())));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void NextHandOnTable_ClosesHandWhoseEndWasMissed()
		{
			var flow = new PokerMasterGameFlowManager();
			Hand1001(withResult: false).ForEach(s => flow.HandleSCState(s).ToList());
			var next = Hand1001()[0];
			next.HandStateInfo.FullGameNumber = 1002;

			var results = flow.HandleSCState(next).ToList();

			Assert.Equal(1001, results[0].Hand.GameNumber);
			Assert.True(results[0].IsHandCompleted);
			Assert.Equal(ExpectedActions, Actions(results[0].Hand));
		}

		[Fact]
		public void LicenceRefused_NoCaptureStarts_AndNoHandHistoryIsSaved()
		{
			using (var dir = new TempDirectory())
			{
				RoomOptions pokerMaster = ConfigRooms.I.RoomsOptions.First(x => x.Room == Rooms.PokerMaster);
				string previous = pokerMaster.LiveHandsSavingDirectory;
				pokerMaster.LiveHandsSavingDirectory = Path.Combine(dir.Path, "PokerMasterHh");
				try
				{
					// What the loader keeps when the licence server gives no PokerMaster answer.
					PokerMasterLicenseProvider.PokerMasterLicenseAnswer = null;
					new LiveModule().Initialize();

					Assert.False(Workflow.IsInitialized<TrafficSniffer>());
					var service = Workflow.GetOrThrow<PokerMasterTrafficService>();
					var connection = new SourceDestination("10.0.0.1", 9000, "127.0.0.1", 50001);
					Hand1001().ForEach(s => service.HandleStateChange(s, connection, 0, null));
					Assert.False(Directory.Exists(pokerMaster.LiveHandsSavingDirectory));
				}
				finally
				{
					pokerMaster.LiveHandsSavingDirectory = previous;
				}
			}
		}

		[Fact]
		public void DuplicateTable_SecondConnectionIsSkipped()
		{
			var checker = new PokerMasterDuplicateTableChecker { _cache = new Dictionary<long, SourceDestination>() };
			var first = new SourceDestination("10.0.0.1", 9000, "127.0.0.1", 50001);
			var second = new SourceDestination("10.0.0.1", 9000, "127.0.0.1", 50002);

			Assert.False(checker.IsDuplicate(77, first));
			Assert.False(checker.IsDuplicate(77, new SourceDestination("10.0.0.1", 9000, "127.0.0.1", 50001)));
			Assert.True(checker.IsDuplicate(77, second));
			Assert.False(checker.IsDuplicate(78, second));
		}

		[Fact]
		public void SavedLiveHand_IsFoundByAutoImportOfTheSavingFolder()
		{
			ReplayerTests.WithDatabase("zvtest_live_import", () =>
			{
				// The services import builds the hand's statistics with (only what the modules register).
				Workflow.Clear();
				new ModelModule().Initialize();
				new DatabaseModule().Initialize();
				try
				{
					string folder = Path.Combine(Environment.CurrentDirectory, "PokerMasterHh");
					new LiveHhHelper(new WPNHandToHhConverter(), new LiveHhSaver { Directory = folder }, null, null).AutoImportHh(PlayHand1001().Hand);

					Assert.Equal(1, new AutoImportHelper().ImportNewHands(folder));
					Assert.True(DatabaseService.DatabaseContainsHand(1001, Rooms.PokerMaster));
				}
				finally
				{
					Workflow.Clear();
				}
			});
		}
	}
}
