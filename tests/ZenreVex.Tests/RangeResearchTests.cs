using System;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;

namespace ZenreVex.Tests
{
	public class RangeResearchTests
	{
		private const int FilterId = 5001;

		// RangeReportBuildHelper keeps the base stats repository of its first use, so every test here hands it this one.
		private static readonly PlayersBaseStatsRepository BaseStats = new PlayersBaseStatsRepository();

		[Fact]
		public void FindPlayers_PicksPlayersInStatRangesAndExpression()
		{
			ReplayerTests.WithDatabase("zvtest_rangeresearch_find", () =>
			{
				// Base stats (players table): VPIP 25, 60, 30 (of 100 hands).
				var room = (int)Rooms.PokerStars;
				using (var conn = ConnectionProvider.GetOpened())
					$"INSERT INTO players (room_id, nickname, vpip_cases, vpip_opps, hands) VALUES ({room}, 'Reg', 25, 100, 100), ({room}, 'Loose', 60, 100, 100), ({room}, 'Tight', 30, 100, 100)".ExecuteNonQuery(conn);
				// Statistics (player_pdi): Reg's rows 10/40 and 10/20 add up to 33% (the first row alone is
				// 25%); Loose 50%, Tight 10%.
				var shortId = FilterId.GetFilterShortId();
				using (var save = new SavePsdCachePartialCopyIn())
				{
					foreach (var row in new[] { ("Reg", 60, 10, 40), ("Reg", 40, 10, 20), ("Loose", 100, 50, 100), ("Tight", 100, 10, 100) })
					{
						var psd = new PlayerStatisticsData { Player = row.Item1.ToNicknameRoom(Rooms.PokerStars) };
						psd.WinnningsSummary.CashWinData.HandsCount = row.Item2;
						psd.GameTypeDatas[1] = new GameTypeStatData();
						psd.GameTypeDatas[1].FiltersData[shortId] = new StatData { Cases = row.Item3, Opportunities = row.Item4 };
						save.Write(psd);
					}
				}
				// Loading the players reports telemetry, which reads the version of the program's exe.
				Microsoft.ApplicationInsights.Extensibility.TelemetryConfiguration.Active.DisableTelemetry = true;
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CalsaLia.exe"), "CalsaLia.exe");
				try
				{
					Workflow.Get<PlayersRepository>().Load();
					Workflow.RegisterInstance(BaseStats);
					BaseStats.Load();

					var report = new RangeReport
					{
						GameTypeOptionId = 1,
						BaseStatsRange = new BaseStatsRange { VpipRange = new Range(20, 40), PfrRange = Range.ZeroTo100, VpipPfrDifference = Range.ZeroTo100, LimpRange = Range.ZeroTo100, HandsRange = Range.ZeroToInf },
						Expression = new StatisticalExpression($"Value({FilterId}) > 30", new[] { FilterId }),
					};

					Assert.Equal(new[] { "Reg" }, RangeReportBuildHelper.FindPlayers(report, CancellationToken.None, null).Select(x => x.Nickname));
				}
				finally
				{
					// Later users of the workflow get fresh repositories.
					Workflow.RegisterInstance<PlayersRepository>(null);
					Workflow.RegisterInstance<PlayersBaseStatsRepository>(null);
				}
			});
		}

		[Fact]
		public void ReportCreatedInTheTree_SavesItsExpressionOnceEveryStatItNamesIsKnown()
		{
			ReplayerTests.WithDatabase("zvtest_rangeresearch_new", () =>
			{
				new RangeResearchModule().Init();
				Workflow.RegisterInstance(new Repository<PlayerAlias>());
				var window = new RangeResearchWindowViewModel();
				window.ReportsTree.CreateEntityCommand.Execute(null);
				var report = window.EntitiesPool.SelectedItem;
				var stored = Workflow.Get<Repository<RangeReport>>().ListObjects.Single();
				Assert.Same(stored, report.Model);

				// An unknown stat, typed and verified: the error is shown and nothing is stored.
				report.Expression.Value = "Value(NoSuchStat) > 20";
				report.Expression.VerifyCommand.Execute(null);
				Assert.Equal("Filter \"NoSuchStat\" is not found", report.Expression.Error);
				Assert.Null(Workflow.Get<Repository<RangeReport>>().ListObjects.Single().Expression.Value);

				var raise = Filter.Create("Raise").PlayerRaises.Build();
				report.Expression.Value = "Value(Raise) > 20";
				Assert.Equal($"Value({raise.Id}) > 20", Workflow.Get<Repository<RangeReport>>().ListObjects.Single().Expression.Value);
			});
		}

		// A report's own stat is not built with the hands: the range research builder counts it over the
		// stored hands, for the players of the report's range only.
		[Fact]
		public void ReportWithItsOwnStat_BuildsThatStatForThePlayersInItsRange()
		{
			HudTests.WithHudServices("zvtest_rangeresearch_own_stat", () =>
			{
				Workflow.RegisterInstance(BaseStats);
				BaseStats.Load();
				// The popup profile's stat is built with the hands: Hero raises both hands, the others none.
				var raise = Filter.Create("Raise").PlayerRaises.Build();
				var table = new StatsTable(1, 1, new[] { new StatsTableCell(0, 0, new StatCellContent<Filter>(raise)) });
				Workflow.Get<Factory<PopupProfile>>().CreateObject(new PopupProfile
				{
					Name = "Popup", Popup = new Popup(new[] { new StatPage { StatPageItems = { new StatPageItem { Content = table } } } })
				});
				HudTests.ImportAndBuildStats("btn_raise_flop_bet.txt", "btn_raise_flop_check.txt");
				Workflow.Get<PlayersRepository>().Reload();

				new RangeResearchModule().Init();
				Workflow.RegisterInstance(new Repository<PlayerAlias>());
				var window = new RangeResearchWindowViewModel();
				window.ReportsTree.CreateEntityCommand.Execute(null);
				var report = window.EntitiesPool.SelectedItem;
				report.GameType = ParseTests.Read("btn_raise_flop_bet.txt", "Hud").GameTypeOption;
				// The range: players who raise under half the time (Bob, Carol, Dave); the own stat: calls preflop.
				report.Expression.Value = "Value(Raise) < 50";
				var call = Filter.Create("Call").PlayerCalls.Build();
				report.CustomFilterDialog.Entity = call;

				// The report as stored, built as the report's Build does.
				var observer = new RangeReportBuildObserver(Workflow.Get<PlayersRepository>().PlayersCount);
				var data = new RangeReportBuilder(observer).BuildReport(Workflow.Get<Repository<RangeReport>>().ListObjects.Single(), CancellationToken.None);

				Assert.Equal(new[] { "Bob", "Carol", "Dave" }, data.Players.Select(x => x.Nickname).OrderBy(x => x));
				// Carol called both hands, Bob and Dave none; Hero's hands are left out.
				var stat = data.Stats.GetStatData(call.Id);
				Assert.Equal((2, 6, 6), (stat.Cases, stat.Opportunities, data.Stats.HandsCount));
				Assert.Equal((3, 2), (observer.FoundPlayers, observer.HandsProcessed));
			});
		}

		// A built report's statistics popup shows the report's own popup, and a popup taken after the build once the
		// result loads again; with no own popup, the profile of the report's "Popup profile" combo.
		[Fact]
		public void ResultOfReportWithItsOwnPopup_OpensItsStatisticsWithThatPopup()
		{
			ReplayerTests.WithDatabase("zvtest_rangeresearch_own_popup", () =>
			{
				new RangeResearchModule().Init();
				Workflow.RegisterInstance(new Repository<PlayerAlias>());
				var table = new StatsTable(1, 1, new[] { new StatsTableCell(0, 0, new StatCellContent<Filter>(Filter.Create("Raise").PlayerRaises.Build())) });
				var withStat = Workflow.Get<Factory<PopupProfile>>().CreateObject(new PopupProfile
				{
					Name = "With stat", Popup = new Popup(new[] { new StatPage { StatPageItems = { new StatPageItem { Content = table } } } })
				});
				var empty = Workflow.Get<Factory<PopupProfile>>().CreateObject(new PopupProfile { Name = "Empty" });
				var window = new RangeResearchWindowViewModel();
				window.ReportsTree.CreateEntityCommand.Execute(null);
				var report = window.EntitiesPool.SelectedItem;
				report.PopupProfile = empty;
				report.SaveReport();
				var stored = Workflow.Get<Repository<RangeReport>>().ListObjects.Single();
				RangeReportResultViewModel Built() => new RangeReportResultViewModel(new RangeReportResult
				{
					Header = new RangeReportResultHeader(stored, 0, 0, 0, 0, DateTime.Now), Data = new RangeReportData()
				});
				Assert.Equal(empty.Id, Built().StatisticsViewContext.PopupProfile.Id);

				report.CustomPopupDialog.TakeCommand.Execute(withStat);
				report.Result = Built();
				Assert.Same(stored.CustomPopup, report.Result.StatisticsViewContext.PopupProfile.Popup);
				Assert.Single(report.Result.StatisticsViewContext.PopupProfile.Popup.GetAllCells());

				// Another popup taken for the stored result is shown once the result loads again.
				Workflow.Get<IRangeResearchDbService>().SaveReport(report.Result.Result);
				report.CustomPopupDialog.TakeCommand.Execute(empty);
				report.Result.Load();
				Assert.Same(report.CustomPopupDialog.Entity, report.Result.StatisticsViewContext.PopupProfile.Popup);
			});
		}
	}
}
