using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Tests
{
	public class ParseTests
	{
		internal static string DataPath(string name, string folder = "Parse") => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", folder, name);

		/// <summary>
		/// The hand as the program reads it from the text: Hand.FromHandHistory, the parser picked by ParserSelector.
		/// </summary>
		internal static Hand Read(string file, string folder = "Parse")
		{
			var hand = Hand.FromHandHistory(File.ReadAllText(DataPath(file, folder)));
			Assert.NotNull(hand);
			return hand;
		}

		internal static string Describe(Hand h) =>
			$"{h.Room} #{h.GameNumber} {h.DatePlayed:yyyy-MM-dd HH:mm} {h.Currency} {h.SBAmount}/{h.BBAmount} hero {h.Heroname}\n"
			+ string.Join("\n", h.Players.OrderBy(p => p.SeatNmb).Select(p => $"{p.SeatNmb} {p.Nickname} {p.InitialStacksize} {PositionName(p.Position)} {p.PocketCards} won {Math.Round(p.AmountWonInHand, 2)}"))
			+ "\n" + string.Join("\n", h.StreetDatas.Select(s => $"{s.Street} {string.Concat(s.BoardCards?.Select(c => c.ToString()) ?? new string[0])}: "
				+ string.Join(", ", s.Actions.Select(a => $"{a.Nickname} {a.Type} {a.Amount}"))))
			+ $"\nrake {h.Rake}";

		private static string PositionName(Positions position) => Enum.GetName(typeof(Positions), position);

		[Fact]
		public void PokerStars_RunItTwice()
		{
			var hand = Read("pokerstars.txt");
			Assert.Equal("PokerStars #231000000001 2021-06-01 20:00 Dollar 0.25/0.5 hero Alice\n"
				+ "1 Alice 50 BTN AhAd won 0\n"
				+ "2 Bob 40 SB KcKs won 0\n"
				+ "3 Carol 60.1 BB  won -0.5\n"
				+ "Preflop : Alice Raise 1.5, Bob Raise 40, Carol Fold 0, Alice Call 38.5\n"
				+ "Flop : \n"
				+ "Turn : \n"
				+ "River : \n"
				+ "rake 0.5", Describe(hand));
			Assert.True(hand.ContainsRunItTwice);
			Assert.Equal(("", "6d8s3c4hJh", "7cKh5dTd9c"), (hand.RunItTwiceBoard.BaseBoard, hand.RunItTwiceBoard.RunnedCards1, hand.RunItTwiceBoard.RunnedCards2));
		}

		[Fact]
		public void Wpn_AllinOnTheRiver()
		{
			Assert.Equal("WinningPokerNetwork #660424583 2019-12-14 13:37 Dollar 0.05/0.1 hero Hero\n"
				+ "1 Dora 10.25 SB  won -0.05\n"
				+ "2 Emil 9.9 BB Kh9s won -9.9\n"
				+ "3 Hero 10 BTN AhKd won 9\n"
				+ "Preflop : Hero Raise 0.3, Dora Fold 0, Emil Call 0.2\n"
				+ "Flop 2c7dKs: Emil Check 0, Hero Bet 0.4, Emil Call 0.4\n"
				+ "Turn 2c7dKsQh: Emil Check 0, Hero Check 0\n"
				+ "River 2c7dKsQh3s: Emil Bet 9.2, Hero Call 9.2\n"
				+ "rake 0.95", Describe(Read("wpn.txt")));
		}

		[Fact]
		public void Pacific_AllinOnTheFlop()
		{
			// Raise amounts are what the action adds: the small blind's 0.95 makes 1.
			Assert.Equal("Pacific #1166262578 2020-03-14 08:09 Dollar 0.05/0.1 hero Hero\n"
				+ "1 Fritz 10 BB  won -0.1\n"
				+ "5 Gina 4.2 BTN JdJs won 3.9\n"
				+ "9 Hero 12.35 SB QdQs won -4.2\n"
				+ "Preflop : Gina Raise 0.3, Hero Raise 1, Fritz Fold 0, Gina Call 0.7\n"
				+ "Flop Jc6c5s: Hero Bet 1.2, Gina Raise 3.2, Hero Call 2\n"
				+ "Turn Jc6c5s8h: \n"
				+ "River Jc6c5s8h2d: \n"
				+ "rake 0.4", Describe(Read("pacific.txt")));
		}

		[Fact]
		public void PartyPoker_AllinPreflop()
		{
			Assert.Equal("PartyPoker #19234567890 2020-03-16 09:49 Dollar 0.05/0.1 hero Hero\n"
				+ "1 Ivan 10 BTN  won 0\n"
				+ "3 Hero 10.5 SB AcKc won -6\n"
				+ "4 Jack 6 BB QsQd won 5.4\n"
				+ "Preflop : Ivan Fold 0, Hero Raise 0.3, Jack Raise 6, Hero Call 5.7\n"
				+ "Flop 2s5hQc: \n"
				+ "Turn 2s5hQc9d: \n"
				+ "River 2s5hQc9dKd: \n"
				+ "rake 0.6", Describe(Read("party.txt")));
			// Without a showdown the line has no "from the main pot"; the 0.45 holds the 0.20 nobody called.
			Assert.Equal(0.15, Read("party_uncontested.txt").FindPlayer("Hero").AmountWonInHand, 6);
		}

		[Fact]
		public void Winamax_AllinPreflop()
		{
			// The pot collected holds Hero's 4.40 that Lou could not call.
			Assert.Equal("Winamax #18164879227 2020-01-03 11:33 Euro 0.05/0.1 hero Hero\n"
				+ "1 Kim 10 SB  won -0.05\n"
				+ "2 Hero 12.4 BB Kh6d won 7.65\n"
				+ "3 Lou 8 BTN QsQd won -8\n"
				+ "Preflop : Lou Raise 0.3, Kim Fold 0, Hero Raise 12.4, Lou Call 7.7\n"
				+ "Flop 5c9s2s: \n"
				+ "Turn 5c9s2sKd: \n"
				+ "River 5c9s2sKd3h: \n"
				+ "rake 0.4", Describe(Read("winamax.txt")));
		}

		[Fact]
		public void IPoker_AllinOnTheFlop()
		{
			// Sums are what an action adds; Mia's all-in raise (type 7) adds 9.10.
			Assert.Equal("IPoker #8123456789 2020-02-01 18:00 Euro 0.05/0.1 hero Hero\n"
				+ "1 Mia 10 BTN 7d7s won 9.5\n"
				+ "2 Ned 8 SB  won -0.05\n"
				+ "3 Hero 12 BB AsAh won -10\n"
				+ "Preflop : Mia Raise 0.3, Ned Fold 0, Hero Raise 0.9, Mia Call 0.6\n"
				+ "Flop Td7c2h: Hero Bet 1.2, Mia Raise 9.1, Hero Call 7.9\n"
				+ "Turn Td7c2h4s: \n"
				+ "River Td7c2h4sKc: \n"
				+ "rake 0.55", Describe(Read("ipoker.xml")));
		}

		[Fact]
		public void Process_GivesPositionsAndTheAllinEv()
		{
			var hand = Read("allin_turn.txt");
			Assert.Equal("Ulla MP1, Vic MP2, Walt CO, Xena BTN, Yuri SB, Zoe BB", string.Join(", ", hand.Players.OrderBy(p => p.SeatNmb).Select(p => p.Nickname + " " + PositionName(p.Position))));
			// All in on the turn: Zoe's 9 hearts of the 44 rivers take the whole 301 pot.
			Assert.Equal(301 * 9 / 44d, hand.FindPlayer("Zoe").AllInEvInHand.Value, 6);
			Assert.Equal(301 * 35 / 44d, hand.FindPlayer("Walt").AllInEvInHand.Value, 6);
			Assert.Equal(301 * 9 / 44d - 301, hand.FindPlayer("Zoe").AllInEvDiff, 6);
			// Zoe's next hand starts with 301, covered by the others' 200 at most: effectively 200, 100 big blinds.
			Assert.Equal((200, 100), (hand.FindPlayer("Zoe").EstimatedEffInitialStackInNextHand, hand.FindPlayer("Zoe").EstimatedEffInitialStackInNextHandInBB));
			// The player statistics' all-in EV: what each put in (150) against his share of the pot, in big blinds.
			Assert.Equal((301 * 9 / 44d - 150) / 2, PlayerWinningsSummary.FromPlayerInHand(hand.FindPlayer("Zoe"), hand).CashWinData.AllinEvInBB, 6);
			Assert.Equal((301 * 35 / 44d - 150) / 2, PlayerWinningsSummary.FromPlayerInHand(hand.FindPlayer("Walt"), hand).CashWinData.AllinEvInBB, 6);
			// Position to the players left: preflop Zoe's BB acts after Walt's CO, after the flop before him.
			string InPosition(ActionInHand a) => $"{a.Street} {a.Nickname} {a.Type} {(a.IsInPositionToPlayersLeft ? "IP" : "")}{(a.IsOutOfPositionToPlayersLeft ? "OOP" : "")}";
			Assert.Equal("Preflop Walt Raise OOP, Preflop Zoe Call IP, Flop Zoe Check OOP, Flop Walt Bet IP, Flop Zoe Call OOP, Turn Zoe Bet OOP, Turn Walt Call IP",
				string.Join(", ", hand.StreetDatas.SelectMany(s => s.Actions).Where(a => a.Nickname == "Walt" || a.Nickname == "Zoe").Select(InPosition)));
			// Position after the flop to all who put money in: Xena's button call is in position to Walt's CO and Zoe's BB.
			var text = File.ReadAllText(DataPath("allin_turn.txt", "Parse")).Replace("Xena: folds", "Xena: calls $6").Replace("Walt: bets $8", "Walt: bets $8\nXena: folds")
				.Replace("$301", "$307").Replace("(button) folded before Flop (didn't bet)", "(button) folded on the Flop");
			var call = Hand.FromHandHistory(text).GetPlayersFirstAction("Xena");
			Assert.True(call.IsInPositionToPlayersVpiped && !call.IsOutOfPositionToPlayersVpiped);
		}

		[Theory]
		[InlineData("TS20180101 T2148512233 No Limit Hold'em $1 + $0.10.txt", "PokerStars #2148512233 1+0.1 Dollar 6 players 2018-01-01 10:00 Hero 2 2.1")]
		[InlineData("888poker Tournament Summary 152470232.txt", "Pacific #152470232 10+1 Dollar 45 players  Hero 3 54.5")]
		[InlineData("Winamax Freeroll(123456789) summary.txt", "Winamax #123456789 4.5+0.5 Euro 120 players 2020-01-01 20:00 Hero 15 12")]
		[InlineData("PokerTracker Tournament Summary 987654.txt", "Pacific #987654 5+0.5 Dollar 90 players 2019-06-01 18:30 Hero 7 12.6")]
		public void TournamentSummary_IsRecognisedAndParsed(string file, string expected)
		{
			Assert.True(TournamentSummaryParseHelper.IsTournamentSummary(file));
			var s = TournamentSummaryParseHelper.ParseOrCatch(File.ReadAllText(DataPath(Path.Combine("Summaries", file))));
			var hero = s.PlayerDatas.Single(x => x.IsHero);
			Assert.Equal(expected, $"{s.Room} #{s.TournamentId} {s.BuyIn}+{s.Rake} {s.Currency} {s.TotalPlayers} players {s.StartDate:yyyy-MM-dd HH:mm} {hero.Nickname} {hero.Place} {hero.Prize}");
		}

		/// <summary>
		/// The services that the model, database and import modules register, fresh for the test database.
		/// </summary>
		private static void WithImportServices(Action body)
		{
			// Only what the modules register counts (Workflow.Get would make a missing class anew).
			Workflow.Clear();
			// ModelModule's providers that stats building reads (its proto metadata step can run only
			// once, before anything is serialized).
			Workflow.RegisterInstance<IProfileForGametypeProvider>(new ProfilesForGametypeProvider());
			Workflow.RegisterInstance(new FilterCheckProxyProvider());
			Workflow.RegisterInstance(new FilterGroupProxyProvider());
			new DatabaseModule().Initialize();
			Workflow.RegisterInstance<IUnbuiltHandsProvider>(new UnbuiltHandsProvider());
			Workflow.RegisterInstance(new UnbuiltTournamentSummariesProvider());
			try
			{
				body();
			}
			finally
			{
				Workflow.Clear();
			}
		}

		[Fact]
		public void ManualImport_SkipsTheBadHand_ThenBuildStatsCountsThePlayersHands()
		{
			ReplayerTests.WithDatabase("zvtest_parse_import", () => WithImportServices(() =>
			{
				// Three files: three PokerStars hands (the second lost its first line), a WPN hand and an
				// iPoker session (its <general> names the <gametype>).
				var folder = Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "hh")).FullName;
				foreach (var file in Directory.GetFiles(DataPath("Import")))
					File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
				File.Copy(DataPath("wpn.txt"), Path.Combine(folder, "wpn.txt"));
				File.Copy(DataPath("ipoker.xml"), Path.Combine(folder, "ipoker.xml"));
				// The folder check of the import command (ImportViewModel.ImportFromDirectoryExecute) knows both formats.
				Assert.All(Directory.GetFiles(folder), x => Assert.True(HhFileFormatHelper.HasSupportedHhFileFormat(x), x));

				var light = new LightImportObserver();
				Assert.Equal(4, ImportHelper.ImportLightFromFiles(HandsFromFilesProvider.GetHhFiles(folder), CancellationToken.None, light, DateTime.MinValue));
				Assert.Equal((4, 1, 3), (light.HandsImportedCount, light.ErrorsCount, light.FilesProcessedCount));

				var unbuilt = Workflow.Get<IUnbuiltHandsProvider>();
				Assert.Equal(4, unbuilt.GetUnbuiltHandsCount());
				using (var build = new BuildStatsWorkerObserver())
				{
					ImportHelper.BuildStats(unbuilt.GetUnbuiltHands(), CancellationToken.None, build);
					Assert.Equal((4, 0), (build.HandsProcessedCount, build.ErrorsCount));
				}

				Assert.Equal((0, 4, 4), (unbuilt.GetUnbuiltHandsCount(), DatabaseService.GetHandsCount(), DatabaseService.GetBuiltHandsCount()));
				Assert.Equal(2, new PsdFromDatabaseProvider().GetPsd("Hero".ToNicknameRoom(Rooms.PokerStars)).TotalHandsCount);
				Assert.Equal(1, new PsdFromDatabaseProvider().GetPsd("Hero".ToNicknameRoom(Rooms.WinningPokerNetwork)).TotalHandsCount);
				Assert.Equal(1, new PsdFromDatabaseProvider().GetPsd("Hero".ToNicknameRoom(Rooms.IPoker)).TotalHandsCount);

				// Importing the folder again stores nothing: every hand is already there.
				var again = new LightImportObserver();
				Assert.Equal(0, ImportHelper.ImportLightFromFiles(HandsFromFilesProvider.GetHhFiles(folder), CancellationToken.None, again, DateTime.MinValue));
				Assert.Equal((4, 1), (again.DuplicatesCount, again.ErrorsCount));
			}));
		}

		/// <summary>
		/// Alice's hands in two $1+$0.10 tournaments and their summaries: 1st for $3, then 3rd.
		/// </summary>
		private static void ImportTournaments()
		{
			var folder = Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "hh")).FullName;
			foreach (var file in Directory.GetFiles(DataPath("Tournaments")))
				File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			// Windows paths, as the program gets them: the summary check reads the name after the last backslash.
			var files = Directory.GetFiles(folder).Select(x => Path.GetDirectoryName(x) + "\\" + Path.GetFileName(x));
			Assert.Equal(2, ImportHelper.ImportLightFromFiles(files, CancellationToken.None, new LightImportObserver(), DateTime.MinValue));
		}

		/// <summary>
		/// As the import screen's Build Stats: the hands, then the summaries. Returns the summaries built.
		/// </summary>
		private static int BuildStats()
		{
			using (var build = new BuildStatsWorkerObserver())
			{
				ImportHelper.BuildStats(Workflow.Get<IUnbuiltHandsProvider>().GetUnbuiltHands(), CancellationToken.None, build);
				TournamentSummariesImportHelper.ImportSummaries(Workflow.Get<UnbuiltTournamentSummariesProvider>().GetUnbuiltSummaries(), CancellationToken.None, build);
				return build.TournamentSummariesBuilt;
			}
		}

		private static (int, double, double) TournamentResults(PlayerStatisticsData psd)
		{
			var results = (WinningsReportViewModel)new ReportsWindowViewModel().TournamentReports.Single(x => x.Type == ReportTypes.TournamentsResults);
			results.Psd = psd;
			results.UpdateAsync().Wait();
			var row = results.TournamentRows.Single().WinningsData;
			return (row.CompletedTournamentsCount, row.Prizes, Math.Round(row.BuyIns, 2));
		}

		[Fact]
		public void TournamentSummaries_ReachTheTournamentReports()
		{
			ReplayerTests.WithDatabase("zvtest_parse_summaries", () => WithImportServices(() =>
			{
				ImportTournaments();
				Assert.Equal(2, BuildStats());

				var psd = new PsdCache().GetPsd("Alice".ToNicknameRoom(Rooms.PokerStars));
				Assert.Equal(new[] { (3000000001L, 1, 3d), (3000000002L, 3, 0d) }, psd.TournamentSummaries.GetAllSummariesSorted().Select(x => (x.TournamentId, x.Place, x.Prize)));
				var last = (WinningsReportViewModel)new ReportsWindowViewModel().TournamentReports.Single(x => x.Type == ReportTypes.LastTournaments);
				last.Psd = psd;
				last.UpdateAsync().Wait();
				Assert.Equal(new[] { -1.1, 1.9 }, last.LastTournamentsRows.Select(x => Math.Round(x.NetWon, 2)));
				Assert.Equal((2, 3d, 2.2), TournamentResults(psd));
			}));
		}

		// Clear stats (answered Yes, ImportViewModel.ClearStatsCommandExecute), then Build stats: the summaries are built again.
		[Fact]
		public void ClearStatsThenBuildStats_KeepsTheTournamentResults()
		{
			ReplayerTests.WithDatabase("zvtest_parse_clear_stats", () => WithImportServices(() =>
			{
				ImportTournaments();
				BuildStats();

				UnbuiltHandsProvider.ClearAllStatistics();
				Assert.Equal(2, BuildStats());

				Assert.Equal((2, 3d, 2.2), TournamentResults(new PsdCache().GetPsd("Alice".ToNicknameRoom(Rooms.PokerStars))));
			}));
		}

		[Fact]
		public void AutoImportWorker_ImportsAFileDroppedIntoItsFolder()
		{
			ReplayerTests.WithDatabase("zvtest_parse_autoimport", () => WithImportServices(() =>
			{
				var folder = Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "auto")).FullName;
				var previous = ConfigAutoImport.I.AutoImportFolders;
				ConfigAutoImport.I.AutoImportFolders = new List<string> { folder };
				var heroes = new List<string>();
				Action<Hand> onImported = x => heroes.Add(x.Heroname);
				Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(onImported);
				try
				{
					new ImportModule().Initialize();
					for (var i = 0; i < 100 && !AutoImportWorker.IsStarted; i++)
						Thread.Sleep(100);
					var file = Path.Combine(folder, "HH20230505 Gamma.txt");
					File.Copy(DataPath("allin_turn.txt"), file);
					for (var i = 0; i < 100 && !DatabaseService.DatabaseContainsHand(233000000001, Rooms.PokerStars); i++)
						Thread.Sleep(100);
					// The room writes the next hand into the same file (once the worker has let go of it).
					for (var i = 0; ; i++)
						try { File.AppendAllText(file, "\r\n\r\n\r\n" + File.ReadAllText(DataPath("pokerstars.txt"))); break; }
						catch (IOException) when (i < 50) { Thread.Sleep(100); }
					for (var i = 0; i < 100 && !DatabaseService.DatabaseContainsHand(231000000001, Rooms.PokerStars); i++)
						Thread.Sleep(100);
				}
				finally
				{
					Workflow.Get<AutoImportWorker>().Stop();
					Workflow.EventAggregator.GetEvent<HandAutoImported>().Unsubscribe(onImported);
					ConfigAutoImport.I.AutoImportFolders = previous;
				}

				Assert.True(DatabaseService.DatabaseContainsHand(231000000001, Rooms.PokerStars));
				Assert.Equal((2, 2), (DatabaseService.GetHandsCount(), DatabaseService.GetBuiltHandsCount()));
				Assert.Equal(1, new PsdFromDatabaseProvider().GetPsd("Zoe".ToNicknameRoom(Rooms.PokerStars)).TotalHandsCount);
				// The published hands keep their heroes ("Dealt to ..."): the HUD learns hero names from them.
				Assert.Equal(new[] { "Zoe", "Alice" }, heroes);
				// The HUD's last hands of a player keep the hands he put money in.
				var lastHands = Workflow.Get<ILastHandsProvider>();
				Assert.Equal(new[] { 231000000001L }, lastHands.GetLastHands("Alice".ToPlayerAliasKey(Rooms.PokerStars)).Select(x => x.GameNumber));
				Assert.Empty(lastHands.GetLastHands("Carol".ToPlayerAliasKey(Rooms.PokerStars)));
			}));
		}
	}
}
