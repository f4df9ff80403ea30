using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Tests
{
	public class HudTests
	{
		private static string DataPath(string name) => ParseTests.DataPath(name, "Hud");

		private static Hand Read(string name) => ParseTests.Read(name, "Hud");

		/// <summary>
		/// A test database and the services the model and database modules register for it, fresh.
		/// </summary>
		internal static void WithHudServices(string database, Action body)
		{
			ReplayerTests.WithDatabase(database, () =>
			{
				// Filters and profiles are saved under Directories.Root, which is fixed on first use.
				var root = Directories.Root;
				Directories.Root = Environment.CurrentDirectory;
				Workflow.Clear();
				new ModelModule().Initialize();
				new DatabaseModule().Initialize();
				Workflow.RegisterInstance<IUnbuiltHandsProvider>(new UnbuiltHandsProvider());
				try
				{
					body();
				}
				finally
				{
					Workflow.Clear();
					Directories.Root = root;
				}
			});
		}

		/// <summary>
		/// Imports the hand histories, builds their statistics and, as after a restart, has them read
		/// back from the database.
		/// </summary>
		internal static void ImportAndBuildStats(params string[] names)
		{
			var folder = Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "hh")).FullName;
			foreach (var name in names)
				File.Copy(DataPath(name), Path.Combine(folder, name));
			ImportHelper.ImportLightFromFiles(HandsFromFilesProvider.GetHhFiles(folder), CancellationToken.None, new LightImportObserver(), DateTime.MinValue);
			using (var build = new BuildStatsWorkerObserver())
				ImportHelper.BuildStats(Workflow.Get<IUnbuiltHandsProvider>().GetUnbuiltHands(), CancellationToken.None, build);
			Workflow.RegisterInstance(new PsdCache());
		}

		[Fact]
		public void TableTitles_OfPokerStarsAndIPoker_GiveTheirTableData()
		{
			var stars = TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.PokerStars);
			var cash = stars.GetData("Hudtest I - $0.25/$0.50 USD - No Limit Hold'em - Logged In as Hero");
			Assert.Equal(("Hudtest I", 50d, false, false, true), (cash.TableName, cash.BBAmount, cash.IsTourney, cash.IsLimit, cash.IsHoldem));
			var tourney = stars.GetData("$10+$1 NL Hold'em [180 Players] - Blinds $10/$20 - Tournament 3000000001 Table 5");
			Assert.Equal((true, 1000d), (tourney.IsTourney, tourney.BuyinInCents));

			var ipoker = TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.IPoker);
			var speed = ipoker.GetData("Speed Bayreuth | €0.25/€0.50 | NL Hold'em");
			Assert.Equal(("Speed Bayreuth", true, false, false), (speed.TableName, speed.IsZoom, speed.IsTourney, speed.IsOmaha));
			var level = ipoker.GetData("Sunday Special | Level 3 | 50/100 | PL Omaha | Table 2");
			Assert.Equal(("Sunday Special", false, true, true), (level.TableName, level.IsZoom, level.IsTourney, level.IsOmaha));
		}

		[Fact]
		public void HeroName_IsLearntFromAnAutoImportedHandHistory()
		{
			WithHudServices("zvtest_hud_hero", () =>
			{
				// The factory keeps its providers for the process: a fresh one subscribes to this test's event bus.
				((System.Collections.IDictionary)typeof(HeronameProviderFactory).GetField("Providers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
				var provider = HeronameProviderFactory.GetHeronameProvider(Rooms.WinningPokerNetwork);
				var seated = new List<string> { "Dora", "Emil", "Quentin" };
				Assert.Null(provider.GetHeroname(Rooms.WinningPokerNetwork, seated));

				var folder = Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "auto")).FullName;
				var previous = ConfigAutoImport.I.AutoImportFolders;
				ConfigAutoImport.I.AutoImportFolders = new List<string> { folder };
				try
				{
					new ImportModule().Initialize();
					for (var i = 0; i < 100 && !AutoImportWorker.IsStarted; i++)
						Thread.Sleep(100);
					File.Copy(DataPath("wpn_hero.txt"), Path.Combine(folder, "wpn_hero.txt"));
					for (var i = 0; i < 100 && provider.GetHeroname(Rooms.WinningPokerNetwork, seated) == null; i++)
						Thread.Sleep(100);
				}
				finally
				{
					Workflow.Get<AutoImportWorker>().Stop();
					ConfigAutoImport.I.AutoImportFolders = previous;
				}

				Assert.Equal("Quentin", provider.GetHeroname(Rooms.WinningPokerNetwork, seated));
				Assert.Null(provider.GetHeroname(Rooms.WinningPokerNetwork, new List<string> { "Dora", "Emil" }));
			});
		}

		[Fact]
		public void HandAnalyzer_RaiseFromTheButtonThenFlopBetWithTopPair_HitsOnlyWhenTheFlopIsBet()
		{
			using (new TempDirectory())
			{
				var filter = new FilterCheckProxy(Filter.Create("BTN raise, flop bet TP").PlayerRaises.FromBTN.Flop.PlayerBets.FlopHand(HandValues.TopPair).Compile());

				var bet = new HandAnalyzer(Read("btn_raise_flop_bet.txt"), new ActionHitsRanges());
				Assert.Equal(new List<string> { "Hero" }, bet.CheckCases(filter));

				// Hero checks the flop (with a flush draw): the opportunity, not the case.
				var check = new HandAnalyzer(Read("btn_raise_flop_check.txt"), new ActionHitsRanges());
				Assert.Null(check.CheckCases(filter));
				var hero = check.CheckHitCaseOpp(filter, check.Hand.FindPlayer("Hero"));
				Assert.Equal((false, true), (hero.Case, hero.Opp));
			}
		}

		[Fact]
		public void HandStrengthCell_FlushDrawOnTheFlop_HitsAndMisses()
		{
			using (new TempDirectory())
			{
				var flushDraw = new FilterCheckProxy(Filter.Create("Flush draw").HandStrength(hs => hs.FlopHand(HandValues.FlushDraw)).Compile());

				var drawHand = new HandAnalyzer(Read("btn_raise_flop_check.txt"), null);
				Assert.True(drawHand.CheckHitCaseOpp(flushDraw, drawHand.Hand.FindPlayer("Hero")).Case);

				var topPairHand = new HandAnalyzer(Read("btn_raise_flop_bet.txt"), null);
				var hero = topPairHand.CheckHitCaseOpp(flushDraw, topPairHand.Hand.FindPlayer("Hero"));
				Assert.Equal((false, true), (hero.Case, hero.Opp));
			}
		}

		[Fact]
		public void BetSizing_FlopBetOf0_65Pot_HitsTheRangeThatHoldsIt()
		{
			using (new TempDirectory())
			{
				var filter = Filter.Create("Flop bet").Flop.PlayerBets.Compile();
				BetSizingOption ToPot(int id, double left, double right) => new BetSizingOption
				{
					IdShort = id, ActionType = ActionTypes.Bet, HandStage = HandStage.Postflop, ToPot = true,
					AmountRange = new Range(left, right), StacksizeToXRange = new Range()
				};
				filter.BetSizing.BetSizingOptions.AddRange(new[] { ToPot(1, 0.5, 0.75), ToPot(2, 0.75, 1.25) });

				var analyzer = new HandAnalyzer(Read("btn_raise_flop_bet.txt"), null);
				var data = analyzer.CheckFilter(new FilterCheckProxy(filter), analyzer.Hand.FindPlayer("Hero"));

				// $2 into a flop pot of $3.25 less the estimated rake.
				Assert.Equal(new[] { (1, true, true), (2, false, true) }, data.BetSizingData.Select(x => (x.Id, x.Case, x.Opp)));
			}
		}

		[Fact]
		public void HudDataOnHandStart_GivesThePlayersStatsFromTheDatabase()
		{
			WithHudServices("zvtest_hud_stats", () =>
			{
				// The HUD profile (the only one, so every game type's) shows three stats; the third is checked
				// only where the second hits (filters graph).
				var stats = new[]
				{
					Filter.Create("Calls preflop").PlayerCalls.Build(),
					Filter.Create("Raises preflop").PlayerRaises.Build(),
					Filter.Create("BTN raise, flop bet TP").PlayerRaises.FromBTN.Flop.PlayerBets.FlopHand(HandValues.TopPair).Build()
				};
				var table = new StatsTable(1, 3, stats.Select((x, i) => new StatsTableCell(0, i, new StatCellContent<Filter>(x))));
				Workflow.Get<Factory<HudProfile>>().CreateObject(new HudProfile
				{
					Name = "HUD", Popup = new Popup(new[] { new StatPage { StatPageItems = { new StatPageItem { Content = table } } } })
				});

				ImportAndBuildStats("btn_raise_flop_bet.txt", "btn_raise_flop_check.txt");

				var hand = Read("btn_raise_flop_bet.txt");
				var hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.AutoImport, hand.HeroPlayer, LogSessions.Hud, new List<string>());

				Assert.Equal(("HUD", "Hero"), (hudData.HudProfile.Name, hudData.PlayerOnPrefferedSeat.Nickname));
				var shown = hudData.Hand.Players.OrderBy(p => p.SeatNmb).Select(p =>
				{
					var data = PsdCacheHelper.GetPsd(PlayerAliasKey.FromSinglePlayer(p.Nickname, hudData.Hand.Room)).GetGameTypeDataFull(hudData.GameTypeOption.Id);
					return $"{p.Nickname} {data.HandsCount}: " + string.Join(" ", stats.Select(f => data.GetStatData(f.Id) is StatData x ? $"{x.Cases}/{x.Opportunities}" : "-"));
				});
				Assert.Equal(new[] { "Hero 2: 0/2 2/2 1/2", "Bob 2: 0/2 0/2 -", "Carol 2: 2/2 0/2 -", "Dave 2: 0/2 0/2 -" }, shown);
			});
		}

		[Fact]
		public void MainPopup_ShowsThePopupProfilesRowsWithThePlayersValues()
		{
			WithHudServices("zvtest_hud_popup", () =>
			{
				// The popup profile (the only one, so every game type's) has a row per stat: caption, then value.
				var stats = new[] { Filter.Create("Calls preflop").PlayerCalls.Build(), Filter.Create("Raises preflop").PlayerRaises.Build() };
				var table = new StatsTable(2, 2, stats.SelectMany((x, i) => new[]
				{
					new StatsTableCell(0, i, new TextCellContent(x.Name)), new StatsTableCell(1, i, new StatCellContent<Filter>(x))
				}));
				Workflow.Get<Factory<PopupProfile>>().CreateObject(new PopupProfile
				{
					Name = "Popup", Popup = new Popup(new[] { new StatPage { StatPageItems = { new StatPageItem { Content = table } } } })
				});
				ImportAndBuildStats("btn_raise_flop_bet.txt", "btn_raise_flop_check.txt");

				// The data and profile StatisticsPopupService.ShowMainPopup opens the player's popup with.
				IEnumerable<string> Popup(string nickname)
				{
					var key = PlayerAliasKey.FromSinglePlayer(nickname, Rooms.PokerStars);
					var psd = PsdCacheHelper.GetPsd(key);
					var gameType = ConfigGameTypes.I.FindGameType(psd.GetMajorGameTypeId());
					var data = new StatisticsViewData
					{
						Psd = psd, GameTypeOption = gameType, PlayerAliasKey = key,
						HandsCount = psd.GetHandsCount(gameType.Id), GameTypeStatData = psd.GetGameTypeDataFull(gameType.Id)
					};
					var profile = gameType.PopupProfile ?? Workflow.Get<Repository<PopupProfile>>().ListObjects.First();
					var cells = new MainPopupLogical(data, new StatisticsViewContext { IsMainPopup = true }, profile)
						.GetAllChildren().OfType<StatsTableViewLogical>().Single().ShownCells;
					return cells.GroupBy(x => x.Key.Row).OrderBy(x => x.Key).Select(row => string.Join(" ", row.OrderBy(x => x.Key.Column)
						.Select(x => x.Value.FirstChild is FilterCellContentViewLogical value ? value.StatValueString : x.Value.FirstChild.ToString())));
				}
				Assert.Equal(new[] { "Calls preflop 0", "Raises preflop 100" }, Popup("Hero"));
				Assert.Equal(new[] { "Calls preflop 100", "Raises preflop 0" }, Popup("Carol"));
			});
		}

		[Fact]
		public void HudManager_KeepsOneTableHudManagerPerTableWindow()
		{
			using (new TempDirectory())
			{
				Workflow.Clear();
				try
				{
					new HudModule().Initialize();
					var hud = Workflow.Get<HudManager>();
					// Live hands come with the window of their table.
					TableHudManager Live(string name, int window)
					{
						var hand = Read(name);
						hand.TableHwnd = (IntPtr)window;
						hud.OnLiveHandReceived(hand);
						return hud.TableHudManagers[hand.TableHwnd];
					}
					var first = Live("btn_raise_flop_bet.txt", 0x101);
					Assert.Same(first, Live("btn_raise_flop_check.txt", 0x101));
					Assert.Equal(Rooms.WinningPokerNetwork, Live("wpn_hero.txt", 0x202).Room);
					Assert.Equal(2, hud.TableHudManagers.Count);

					// The auto-imported history of a hand seen live finds its table window by game number.
					Assert.Equal((IntPtr)0x101, Workflow.Get<IFindTable>().FindTable(Read("btn_raise_flop_check.txt")));

					hud.OnTableClosed((IntPtr)0x101);
					Assert.Equal(new[] { (IntPtr)0x202 }, hud.TableHudManagers.Keys);
				}
				finally
				{
					Workflow.Clear();
				}
			}
		}

		[Fact]
		public void HudDelta_SavedForASeatIsReadBackAndPlacedOnATableWindowOfAnotherSize()
		{
			using (new TempDirectory())
			{
				// The moved item is in the HUD profile: deltas of items no profile shows are dropped on loading.
				var item = new StatPageItem();
				Workflow.Get<Repository<HudProfile>>().AddObject(new HudProfile { Name = "HUD", Popup = new Popup(new[] { new StatPage { StatPageItems = { item } } }) });
				new HudModule().Initialize();
				// The item of seat 2 of a 6-max table is dragged twice, by a share of the table; HudManager saves the sum.
				var seat2 = new HudDeltaParams(Rooms.PokerStars, 6, new GameType { IsNoLimit = true }, 2, item.IdInPage, false);
				var moved = new StatPageItemViewLogical(item, new StatisticsViewData(), new StatisticsViewContext(), seat2);
				for (var i = 0; i < 2; i++)
					Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Publish(new StatPageItemMovedInHudEventArgs { StatPageItemViewLogical = moved, Delta = new Point(0.05, -0.02) });
				// As after a restart, the deltas are read back from their file.
				typeof(ConfigHudDeltas).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
				ConfigHudGeneral.I.HudAreaGapX = 10;
				// Where HudViewLogical puts the item in the HUD area of a table window.
				Point At(HudDeltaParams pars, Entities.HudTableArea area) => Round(HudDeltaHelper.GetPosition(pars, area.PrescaledClientAreaSize, area.PrescaledGapX, area.PrescaledGapY));
				Point Round(Point p) => new Point(Math.Round(p.X, 1), Math.Round(p.Y, 1));
				// A window twice the reference table (792x546) is laid out at that size and drawn at scale 2: the item at
				// its seat's origin (a share of the table), shifted by the gap (10) and the delta.
				var big = HudScaleHelper.GetHudTableArea(new Rect(100, 50, 1584, 1092));
				Assert.Equal((2d, 2d, new Rect(486, 323, 812, 546)), (big.ScaleX, big.ScaleY, big.PrescaledArea));
				Assert.Equal(new Point(717.4, 55.3), At(seat2, big));
				// A window a quarter of it is drawn at the minimum scale (0.5), so laid out at half the reference size.
				var small = HudScaleHelper.GetHudTableArea(new Rect(0, 0, 198, 136.5));
				Assert.Equal((0.5, 0.5, new Rect(-104, -68.25, 406, 273)), (small.ScaleX, small.ScaleY, small.PrescaledArea));
				Assert.Equal(new Point(358.7, 27.6), At(seat2, small));
				// The delta is kept for its table size: seat 2 of a 9-max table stays at its origin.
				Assert.Equal(new Point(543.1, 28.7), At(new HudDeltaParams(Rooms.PokerStars, 9, seat2.GameType, 2, item.IdInPage, false), big));
			}
		}
	}
}
