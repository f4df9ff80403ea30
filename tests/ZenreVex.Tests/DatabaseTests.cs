using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Database.Providers;
using ZenreVex.Database.Queries;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Tests
{
	/// <summary>
	/// The program's database against the PostgreSQL on 127.0.0.1: creating, upgrading and telling it from
	/// other trackers' databases, and the player data kept in it and beside it.
	/// </summary>
	public class DatabaseTests
	{
		private static readonly ServerConnection Pg = new ServerConnection { Host = "127.0.0.1", Port = 5432, User = "postgres", Password = "postgres" };

		private const string Hh1 =
@"PokerStars Hand #200000000001:  Hold'em No Limit ($0.05/$0.10 USD) - 2021/01/01 10:00:00 ET
Table 'Alpha II' 6-max Seat #1 is the button
Seat 1: Hero ($10 in chips)
Seat 2: Villain1 ($10.50 in chips)
Seat 3: Villain2 ($9.80 in chips)
Villain1: posts small blind $0.05
Villain2: posts big blind $0.10
*** HOLE CARDS ***
Dealt to Hero [Ah Kd]
Hero: raises $0.20 to $0.30
Villain1: folds
Villain2: folds
Uncalled bet ($0.20) returned to Hero
Hero collected $0.25 from pot
Hero: doesn't show hand
*** SUMMARY ***
Total pot $0.25 | Rake $0
Seat 1: Hero (button) collected ($0.25)
Seat 2: Villain1 (small blind) folded before Flop
Seat 3: Villain2 (big blind) folded before Flop";

		private static readonly string Hh2 = Hh1.Replace("#200000000001", "#200000000002").Replace("2021/01/01", "2024/01/01");

		private static readonly string Hh3 = Hh1.Replace("#200000000001", "#200000000003").Replace("2021/01/01", "2024/01/02");

		/// <summary>
		/// A database of its own on the test server, dropped before and after; while it lives the program's
		/// connection provider points at it.
		/// </summary>
		private sealed class TestDatabase : IDisposable
		{
			private readonly IConnectionProvider _previous = ConnectionProvider.IConnectionProvider;

			public readonly string Name;

			public TestDatabase(string area, bool create = true)
			{
				Name = "zvtest_database_" + area;
				Drop(Name);
				if (create)
					DatabaseService.CreateDatabase(Pg, Name);
				ConnectionProvider.IConnectionProvider = new ConfigDbServer().SetCustomServer(Pg, Name);
			}

			public void Dispose()
			{
				ConnectionProvider.IConnectionProvider = _previous;
				Drop(Name);
			}
		}

		private static void Drop(string name)
		{
			NpgsqlConnection.ClearAllPools();
			using (var conn = Pg.Open())
				("DROP DATABASE IF EXISTS \"" + name + "\" WITH (FORCE)").ExecuteNonQuery(conn);
		}

		private static void Sql(string db, string sql)
		{
			using (var conn = Pg.Open(db))
				sql.ExecuteNonQuery(conn);
		}

		/// <summary>
		/// Columns, indexes and key_value rows of the database as one text.
		/// </summary>
		private static string Layout(string db)
		{
			using (var conn = Pg.Open(db))
				return string.Join("\n",
					@"SELECT table_name || '.' || column_name || ' ' || data_type FROM information_schema.columns WHERE table_schema = 'public'
					  UNION ALL SELECT indexdef FROM pg_indexes WHERE schemaname = 'public'
					  UNION ALL SELECT key || '=' || value FROM key_value ORDER BY 1".ExecuteQuery(dr => dr[0].ToString(), conn).ToList());
		}

		[Fact]
		public void Create_BuildsTheDatabase_AndUpdateChangesNothingOnIt()
		{
			using (var db = new TestDatabase("fresh", create: false))
			{
				// A database whose build stopped half way is not built (the loader drops and rebuilds it).
				using (var conn = Pg.Open())
					CreateDatabaseQueries.CreateDatabase(db.Name).ExecuteNonQuery(conn);
				Assert.False(DatabaseService.IsBuilt(Pg, db.Name));
				Drop(db.Name);

				DatabaseLoader.CreateDatabaseIfNotExists(db.Name, Pg, null).Wait();

				Assert.True(DatabaseService.IsBuilt(Pg, db.Name));
				Assert.True(DatabaseService.VerifyDatabase(Pg, db.Name));
				var built = Layout(db.Name);
				DatabaseService.UpdateDatabase();
				Assert.Equal(built, Layout(db.Name));
				Assert.Equal(0, DatabaseService.GetHandsCount());
			}
		}

		[Fact]
		public void Update_OlderDatabase_IsBroughtToTheLayoutOfAFreshOne()
		{
			using (var fresh = new TestDatabase("current"))
			using (var db = new TestDatabase("older"))
			{
				Sql(db.Name, @"DROP TABLE reports; DROP TABLE tournament_summaries; DROP TABLE heroes;
					ALTER TABLE player_pdi DROP COLUMN winnings_summary;
					DELETE FROM key_value WHERE key IN ('max_imported_summary_id', 'tournament_summaries_count', 'tournament_summaries_built_count')");

				// The summaries can't be read before the update; the failed load leaves the repository free to load again.
				var summaries = new TournamentSummaryRepository();
				Assert.ThrowsAny<Exception>(() => summaries.Load());
				Assert.False(summaries.IsLoading);

				DatabaseService.UpdateDatabase();

				Assert.Equal(Layout(fresh.Name), Layout(db.Name));
				summaries.LoadIfNotLoaded();
				Assert.True(summaries.IsLoaded);
			}
		}

		[Fact]
		public void DatabaseTypes_TellTheProgramsDatabaseFromOtherTrackers()
		{
			using (var own = new TestDatabase("own"))
			using (var hm2 = new TestDatabase("hm2", create: false))
			using (var old = new TestDatabase("telvarel2", create: false))
			{
				Sql("postgres", "CREATE DATABASE " + hm2.Name);
				Sql("postgres", "CREATE DATABASE " + old.Name);
				Sql(hm2.Name, "CREATE TABLE players (player_id serial, playername text); CREATE TABLE handhistories (handhistory_id serial, handhistory text)");
				Sql(old.Name, "CREATE TABLE handhistory (hh text); CREATE TABLE player_pdi (pdi bytea); CREATE TABLE key_value (key text); CREATE TABLE key_value_int (key text)");

				Assert.True(DatabaseTypesHelper.VerifyAnyOfType(Pg, own.Name, DatabaseTypes.TELVAREL3));
				Assert.False(DatabaseTypesHelper.VerifyAnyOfType(Pg, own.Name, DatabaseTypesHelper.SideTrackers | DatabaseTypes.TELVAREL2));
				Assert.False(DatabaseTypesHelper.VerifyAnyOfType(Pg, hm2.Name, DatabaseTypes.TELVAREL3 | DatabaseTypes.TELVAREL2));
				Assert.True(DatabaseTypesHelper.VerifyAnyOfType(Pg, hm2.Name, DatabaseTypesHelper.SideTrackers));
				Assert.False(DatabaseTypesHelper.VerifyAnyOfType(Pg, old.Name, DatabaseTypes.TELVAREL3));
				Assert.True(DatabaseTypesHelper.VerifyAnyOfType(Pg, old.Name, DatabaseTypes.TELVAREL2));
			}
		}

		[Fact]
		public void SideTracker_HandsAndPlayersOfAnotherTrackerAreImported()
		{
			using (new TempDirectory())
			using (var hm2 = new TestDatabase("hm2_import", create: false))
			using (var own = new TestDatabase("import"))
			{
				Sql("postgres", "CREATE DATABASE " + hm2.Name);
				Sql(hm2.Name, "CREATE TABLE players (player_id serial, playername text); " +
					"CREATE TABLE handhistories (handhistory_id serial, handtimestamp timestamp, handhistory text)");
				using (var conn = Pg.Open(hm2.Name))
				using (var cmd = new NpgsqlCommand("INSERT INTO handhistories (handtimestamp, handhistory) VALUES ('2021-01-01', @p1), (now(), @p2)", conn))
				{
					cmd.Parameters.AddWithValue("p1", Hh1);
					cmd.Parameters.AddWithValue("p2", Hh2);
					cmd.ExecuteNonQuery();
				}
				var previous = ObjectRepository.Get<PlayersBaseStatsRepository>();
				Workflow.RegisterInstance(new PlayersBaseStatsRepository());
				try
				{
					var side = SideTrackersHelper.GetSideTrackerService(Pg, hm2.Name);
					Assert.Equal("HM2", side.GetSideTracker());

					var since = new DateTime(2022, 1, 1);
					Assert.Equal(1, ImportHelper.ImportLightFromHh(side.GetAllHands(since), CancellationToken.None, new LightImportObserver(), since));

					Assert.Equal(1, DatabaseService.GetHandsCount());
					Assert.Equal(Hh2, DatabaseService.GetAllHandHistoryRows().Single().Hh);
					var baseStats = new PlayersBaseStatsRepository();
					baseStats.Load();
					Assert.Equal(1, baseStats.Get("Villain2", Rooms.PokerStars).Hands);

					// Auto import: the first call hands out the fresh hands, later calls only what the other tracker stored since.
					Assert.Equal(new[] { Hh2 }, side.GetNewHands().ToArray());
					using (var conn = Pg.Open(hm2.Name))
					using (var cmd = new NpgsqlCommand("INSERT INTO handhistories (handtimestamp, handhistory) VALUES (now(), @p)", conn))
					{
						cmd.Parameters.AddWithValue("p", Hh3);
						cmd.ExecuteNonQuery();
					}
					Assert.Equal(new[] { Hh3 }, side.GetNewHands().ToArray());
					Assert.Empty(side.GetNewHands());
				}
				finally
				{
					Workflow.RegisterInstance(previous);
				}
			}
		}

		private static PlayerStatisticsData Psd(NicknameRoom player, int cashHands = 0, int tourneyHands = 0)
		{
			var psd = BuildStatsHelper.CreatePsd(player);
			psd.WinnningsSummary.CashWinData.HandsCount = cashHands;
			psd.WinnningsSummary.TournamentsWinData.HandsCount = tourneyHands;
			return psd;
		}

		[Fact]
		public void PlayersRepository_ReadsBackThePlayersWritten_MergingTheRowsOfOnePlayer()
		{
			Microsoft.ApplicationInsights.Extensibility.TelemetryConfiguration.Active.DisableTelemetry = true;
			using (var db = new TestDatabase("players"))
			{
				var alice = "Alice".ToNicknameRoom(Rooms.PokerStars);
				var bob = "Bob".ToNicknameRoom(Rooms.PokerStars);
				var cache = new PsdCache();
				cache.AddToCache(alice, Psd(alice, cashHands: 30));
				cache.AddToCache(bob, Psd(bob, tourneyHands: 5));
				cache.FlushAllItems();
				// A partial statistics save adds a second row for Alice.
				using (var copy = new SavePsdCachePartialCopyIn())
					copy.Write(Psd(alice, cashHands: 12));

				var players = new PlayersRepository();
				players.Load();

				Assert.Equal(2, players.PlayersCount);
				Assert.Equal(42, players.GetPlayer(alice).HandsCount);
				Assert.Equal(5, players.GetPlayer(bob).HandsCount);
				Assert.Equal(42, players.CashHandsCount);
				Assert.Equal(5, players.TourneyHandsCount);
				Assert.Equal(alice, players.GetMostActivePlayer().Player);
				// The statistics of a player are read back with its rows merged as well.
				Assert.Equal(42, new PsdCache().GetPsd(alice).WinnningsSummary.CashWinData.HandsCount);
			}
		}

		[Fact]
		public void Notes_SavedAndLoadedBack_EmptyNotesRemoved()
		{
			var root = Directories.Root;
			using (var dir = new TempDirectory())
			{
				Directories.Root = dir.Path;
				try
				{
					var player = "Villain1".ToNicknameRoom(Rooms.PokerStars);
					var provider = new PlayerNotesProvider();
					var notes = provider.GetNotes(player);
					var note = new Note { DateWritten = new DateTime(2024, 1, 1), NoteGroupName = "Calling station", FilterId = 7 };
					notes.Notes.Add(note);
					provider.SaveNotes(notes);

					var loaded = new PlayerNotesProvider().GetNotes(player).Notes.Single();
					Assert.Equal(note.Id, loaded.Id);
					Assert.Equal("Calling station", loaded.NoteGroupName);
					Assert.Equal(7, loaded.FilterId);
					Assert.False(new PlayerNotesProvider().HasNotes("Villain2".ToNicknameRoom(Rooms.PokerStars)));

					notes.Notes.Clear();
					provider.SaveNotes(notes);
					Assert.False(new PlayerNotesProvider().HasNotes(player));
				}
				finally
				{
					Directories.Root = root;
				}
			}
		}

		[Fact]
		public void ColorMarkers_SavedAndLoadedBack_AMarkerGoneFromTheSettingsFallsBackToAutomatic()
		{
			var root = Directories.Root;
			var previous = ObjectRepository.Get<IColorMarkersProvider>();
			using (var dir = new TempDirectory())
			{
				Directories.Root = dir.Path;
				try
				{
					var alice = "Alice".ToNicknameRoom(Rooms.PokerStars);
					var bob = "Bob".ToNicknameRoom(Rooms.PokerStars);
					var fish = ConfigColorMarkers.I.ColorMarkers.First(x => !x.IsReg);
					var provider = new ColorMarkersProvider(new RegHelper());
					provider.SetMarker(alice, fish);
					provider.SetMarker(bob, new ColorMarker { Id = Guid.NewGuid(), IsReg = true });
					provider.SetMarker(PlayerAliasKey.FromAlias(5), fish);

					var loaded = new ColorMarkersProvider(new RegHelper());
					Workflow.RegisterInstance<IColorMarkersProvider>(loaded);
					var aliceMarker = loaded.GetMarker(alice, null);
					Assert.Equal(fish.Id, aliceMarker.ColorMarker.Id);
					Assert.False(aliceMarker.IsAutomated);
					Assert.Equal(fish.Id, loaded.GetMarkerSetByUser(PlayerAliasKey.FromAlias(5)).Id);
					var bobMarker = loaded.GetMarker(bob, null);
					Assert.True(bobMarker.IsAutomated);
					Assert.True(bobMarker.ColorMarker.IsReg);
				}
				finally
				{
					Workflow.RegisterInstance(previous);
					Directories.Root = root;
				}
			}
		}

		[Fact]
		public void Connect_ToAServerThatRefuses_FailsThroughTheErrorPath_WithoutHanging()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			// The server takes each connection and closes it at once.
			Task.Run(() =>
			{
				try { while (true) listener.AcceptSocket().Close(); }
				catch (Exception) { /* the listener stopped */ }
			});
			try
			{
				var refusing = new ServerConnection { Host = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, User = "postgres", Password = "postgres" };
				var clock = Stopwatch.StartNew();

				Assert.False(DatabaseService.TryConnect(refusing, "zvtest_database_refused"));
				Assert.False(DatabaseService.IsBuilt(refusing, "zvtest_database_refused"));
				Assert.Null(SideTrackersHelper.GetSideTrackerService(refusing, "zvtest_database_refused"));

				// The server dialog's connect command.
				var dialog = new ServerConnectionViewModel(refusing);
				Task.Run(() => dialog.ConnectCommand.Execute(null)).Wait();
				while ((dialog.IsConnecting || dialog.ErrorMsg == null) && clock.Elapsed < TimeSpan.FromSeconds(20))
					Thread.Sleep(20);
				Assert.False(dialog.IsConnected);
				Assert.NotNull(dialog.ErrorMsg);
				Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "took " + clock.Elapsed);
			}
			finally
			{
				listener.Stop();
			}
		}
	}
}
