using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Common;
using Xunit;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.DataView.HandList;
using ZenreVex.DataView.Reports;
using ZenreVex.Import;
using ZenreVex.Import.Providers.HandsFromFiles;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Tests
{
	public class DataViewTests
	{
		// Hero's three $0.05/$0.10 hands: 10:00 button (3 players) 100bb +$0.32, 10:02 first to act
		// of 6 (MP1, reported as UTG) 30bb -$0.30, 11:00 big blind 100bb, to showdown, -$0.10.
		private static readonly string HeroFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "DataView", "hero.txt");

		private static PlayerStatisticsData HeroPsd()
		{
			var hands = HandsFromFilesProvider.GetHandsFromFile(HeroFile).ToList();
			Assert.Equal(3, hands.Count);
			var psd = new PlayerStatisticsData();
			for (var i = 0; i < hands.Count; i++)
				psd.Add(ReportHandData.FromHand(hands[i], hands[i].FindPlayer("Hero"), i + 1, null));
			return psd;
		}

		private static WinningsReportViewModel CashReport(ReportTypes type)
		{
			return (WinningsReportViewModel)new ReportsWindowViewModel().CashReports.Single(x => x.Type == type);
		}

		[Fact]
		public async Task Reports_GroupHandsByPositionAndStacksize()
		{
			using (new TempDirectory())
			{
				var psd = HeroPsd();
				var positions = CashReport(ReportTypes.Positions);
				positions.Psd = psd;
				await positions.UpdateAsync();

				var rows = positions.Rows.ToDictionary(x => (Positions)x.Title, x => (x.WinningsData.HandsCount, Math.Round(x.WinningsData.AmountWon, 2)));
				Assert.Equal(3, rows.Count);
				Assert.Equal((1, 0.32), rows[Positions.BTN]);
				Assert.Equal((1, -0.30), rows[Positions.UTG]);
				Assert.Equal((1, -0.10), rows[Positions.BB]);
				Assert.Equal(-0.08, positions.Summary.AmountWon, 2);

				var stacks = CashReport(ReportTypes.StackSizes);
				stacks.Psd = psd;
				await stacks.UpdateAsync();

				var deep = stacks.Rows.Single(x => ((Common.Range)x.Title).Left == 80).WinningsData;
				var shallow = stacks.Rows.Single(x => ((Common.Range)x.Title).Left == 20).WinningsData;
				Assert.Equal(2, stacks.Rows.Count);
				Assert.Equal((2, 0.22), (deep.HandsCount, Math.Round(deep.AmountWon, 2)));
				Assert.Equal((1, -0.30), (shallow.HandsCount, Math.Round(shallow.AmountWon, 2)));
			}
		}

		[Fact]
		public async Task SavedReportFilter_LoadsBackIntoTheReport()
		{
			using (var dir = new TempDirectory())
			{
				new DataViewModule().Initialize();
				var filter = new ReportFilter();
				filter.ReportHandDataFilter.WentToShowdown = false;
				var path = Path.Combine(dir.Path, "Filters", "NoShowdown" + ConfigReports.ReportFilterFileExtension);
				Workflow.GetOrThrow<ReportFilterFileInfoRepository>().Save(path, filter);

				var previous = ConfigReports.I.GetLastFiltersInfo(ReportTypes.Positions, false);
				ConfigReports.I.SetLastFiltersInfo(ReportTypes.Positions, false, new ReportFiltersStateInfo { ActiveFilterFile = path });
				try
				{
					var report = CashReport(ReportTypes.Positions);
					Assert.Equal(filter, report.FilterState.ActiveFilter);
					Assert.NotSame(filter, report.FilterState.ActiveFilter);

					report.Psd = HeroPsd();
					await report.UpdateAsync();
					Assert.Equal(2, report.Summary.HandsCount);
					Assert.DoesNotContain(report.Rows, x => (Positions)x.Title == Positions.BB);
				}
				finally
				{
					ConfigReports.I.SetLastFiltersInfo(ReportTypes.Positions, false, previous);
				}
			}
		}

		[Fact]
		public async Task CashSessions_SplitWhereTheBreakExceedsTheConfiguredGap()
		{
			using (new TempDirectory())
			{
				var previous = ConfigStatsBuilding.I.MaxBreakDuringSessionMin;
				try
				{
					var sessions = new SessionsWindowViewModel().CashSessions;
					sessions.Psd = HeroPsd();

					ConfigStatsBuilding.I.MaxBreakDuringSessionMin = 30;
					await sessions.Load();
					// Newest first: the 11:00 hand alone, then the two hands of 10:00-10:02.
					Assert.Equal(new[] { 1, 2 }, sessions.Sessions.Select(x => x.WinningsData.HandsCount));
					Assert.Equal(TimeSpan.FromMinutes(2), sessions.Summary.TotalLength);
					Assert.Equal(-0.08, sessions.Summary.WinningsData.AmountWon, 2);

					ConfigStatsBuilding.I.MaxBreakDuringSessionMin = 60;
					await sessions.Load();
					Assert.Equal(3, sessions.Sessions.Single().WinningsData.HandsCount);
				}
				finally
				{
					ConfigStatsBuilding.I.MaxBreakDuringSessionMin = previous;
				}
			}
		}

		[Fact]
		public async Task WinGraph_LinesEndAtThePlayersWinnings()
		{
			using (new TempDirectory())
			{
				var report = (GraphReportViewModel)new ReportsWindowViewModel().CashReports.Single(x => x.Type == ReportTypes.Graphs);
				report.Psd = HeroPsd();
				report.Update();
				for (var i = 0; i < 200 && !report.IsUpdated; i++)
					await Task.Delay(50);

				var graph = report.WinGraph.Graph;
				graph.OnMouseMove(1);
				var values = graph.GraphPointDetails.Details.ToDictionary(x => x.GraphName, x => x.Value);
				Assert.Equal("3", values[Properties.Poker.Hand]);
				Assert.Equal("$-0.08", values["Net won"]);
				Assert.Equal("$-0.08", values["All-in EV"]);
				Assert.Equal("$-0.1", values["Won at showdown"]);
				Assert.Equal("$0.02", values["Won without showdown"]);
			}
		}

		[Fact]
		public async Task HandPostService_PostsTheHandsHistoryAndReturnsTheLink()
		{
			var hand = HandsFromFilesProvider.GetHandsFromFile(HeroFile).First();
			var proxy = new TcpListener(IPAddress.Loopback, 0);
			proxy.Start();
			var previousProxy = Environment.GetEnvironmentVariable("http_proxy");
			// The post goes through a proxy on this machine, which answers with a redirect to the link.
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
			try
			{
				var post = HandPostService.Post(HandPlotInfo.FromHand(hand, null).HandHistory);
				var request = await Answer(proxy, post, "302 Found\r\nLocation: http://replayer.example/Hands/42");
				var follow = await Answer(proxy, post, "200 OK");

				Assert.Equal("http://replayer.example/Hands/42", await post);
				Assert.StartsWith("POST http://replayer.example/Hands/PostHand ", request);
				Assert.StartsWith("GET http://replayer.example/Hands/42 ", follow);
				var form = request.Substring(request.IndexOf("\r\n\r\n") + 4).Split('&')
					.ToDictionary(x => x.Split('=')[0], x => WebUtility.UrlDecode(x.Split('=')[1]));
				Assert.Equal(hand.HHString, form["HandHistory"]);
				Assert.Equal("1", form["PostHandSource"]);
			}
			finally
			{
				Environment.SetEnvironmentVariable("http_proxy", previousProxy);
				proxy.Stop();
			}
		}

		// The hand tabs of a session: selecting "All hands" lists the player's hands newest first, loaded
		// from the database with his result, and the net won header re-sorts them by that result.
		[Fact]
		public void HandsTabs_ListThePlayersHandsFromTheDatabase_SortedByDateOrNetWon()
		{
			ReplayerTests.WithDatabase("zvtest_dataview_handtabs", () =>
			{
				using (var save = new SaveHandLightServiceCopyIn(0))
					foreach (var hand in HandsFromFilesProvider.GetHandsFromFile(HeroFile))
						save.AddHandToCache(ParseLightHelper.ParseLight(new StringBuilder(hand.HHString)));
				var tabs = new HandsTabsViewModel(HeroPsd().ReportData.CashDatas.ToList(),
					new FirstHitePlayerProvider("Hero".ToNicknameRoom(Rooms.PokerStars)), new BitPotPolicyByPotSize());
				// No hand of Hero's is over 20bb: the big wins and big losses tabs are empty.
				Assert.Equal(new[] { 3, 0, 0 }, tabs.Tabs.Select(x => x.GetReplayerHandList(null).Count));

				var all = tabs.Tabs[0];
				all.IsSelected = true;
				Assert.True(all.IsLoaded);
				Assert.Equal(3, all.Hands.LoadNext());
				Assert.Equal(new[] { "3 Hero -0.1", "2 Hero -0.3", "1 Hero 0.32" },
					all.Hands.Select(x => x.Hand.GameNumber % 10 + " " + x.Heroname + " " + Math.Round(x.NetWon, 2)));

				all.NetWonSortDirection = System.ComponentModel.ListSortDirection.Descending;
				Assert.Null(all.DatePlayerSortDirection);
				all.Hands.LoadNext();
				Assert.Equal(new long[] { 1, 3, 2 }, all.Hands.Select(x => x.Hand.GameNumber % 10));
			});
		}

		/// <summary>
		/// Reads the next HTTP request that reaches the listener and answers it with the given status
		/// (and headers); throws the post's error if the post ends without reaching the listener.
		/// </summary>
		private static async Task<string> Answer(TcpListener listener, Task post, string status)
		{
			var accept = listener.AcceptTcpClientAsync();
			if (await Task.WhenAny(accept, post) != accept)
				await post;
			using (var client = await accept)
			using (var stream = client.GetStream())
			{
				var reader = new StreamReader(stream, Encoding.ASCII);
				var request = new StringBuilder();
				var length = 0;
				for (string line; !string.IsNullOrEmpty(line = reader.ReadLine());)
				{
					request.Append(line).Append("\r\n");
					if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
						length = int.Parse(line.Substring(15).Trim());
				}
				var body = new char[length];
				for (var read = 0; read < length;)
					read += reader.Read(body, read, length - read);
				request.Append("\r\n").Append(body);

				var response = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
				stream.Write(response, 0, response.Length);
				return request.ToString();
			}
		}
	}
}
