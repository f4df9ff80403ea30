using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using CalsaLia;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using LockConfig;
using Npgsql;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Tests
{
	public class ProgramsTests
	{
		private static readonly ServerConnection Pg = new ServerConnection { Host = "127.0.0.1", Port = 5432, User = "postgres", Password = "postgres" };

		/// <summary>
		/// A fresh program folder as the working directory: the program's exe (whose version the
		/// program reads) and a servers.txt naming a closed port on this machine, i.e. a licence
		/// server that refuses. Telemetry is switched off so that nothing leaves the machine.
		/// </summary>
		private sealed class ProgramFolder : IDisposable
		{
			private readonly TempDirectory _dir = new TempDirectory();
			private readonly string _root = Directories.Root;

			public string Path => _dir.Path;

			public ProgramFolder()
			{
				Microsoft.ApplicationInsights.Extensibility.TelemetryConfiguration.Active.DisableTelemetry = true;
				File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CalsaLia.exe"), System.IO.Path.Combine(Path, "CalsaLia.exe"));
				File.WriteAllText("servers.txt", "127.0.0.1:" + ClosedPort() + ":" + ClosedPort());
				ServersProvider.ServerInfo = null;
				Directories.Root = Path;
			}

			public void Dispose()
			{
				ServersProvider.ServerInfo = null;
				Directories.Root = _root;
				_dir.Dispose();
			}

			private static int ClosedPort()
			{
				var listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				var port = ((IPEndPoint)listener.LocalEndpoint).Port;
				listener.Stop();
				return port;
			}
		}

		/// <summary>
		/// Drops the test database, closing whatever the program's background work still holds open.
		/// </summary>
		private static void DropDatabase(string name)
		{
			NpgsqlConnection.ClearAllPools();
			using (var conn = Pg.Open())
			using (var cmd = new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + name + "\" WITH (FORCE)", conn))
				cmd.ExecuteNonQuery();
		}

		[Fact]
		public void ZenreVexModule_Initialize_RegistersTheRealServices()
		{
			const string db = "zvtest_programs_module";
			using (new ProgramFolder())
			{
				DropDatabase(db);
				DatabaseService.CreateDatabase(Pg, db);
				var previous = ConnectionProvider.IConnectionProvider;
				try
				{
					ConnectionProvider.IConnectionProvider = new ConfigDbServer().SetCustomServer(Pg, db);
					// Only what Initialize registers counts (Workflow.Get would create a missing class).
					Workflow.Clear();

					new ZenreVexModule().Initialize();

					Assert.NotNull(ObjectRepository.Get<PlayersRepository>());
					Assert.IsType<ColorMarkersProvider>(Workflow.Get<IColorMarkersProvider>());
					Assert.IsType<MarkedHandsProvider>(Workflow.Get<IMarkedHandsProvider>());
					Assert.IsType<UnbuiltHandsProvider>(Workflow.Get<IUnbuiltHandsProvider>());
					Assert.NotNull(ObjectRepository.Get<AutoImportWorker>());
					Assert.IsType<FindTableDynamic>(Workflow.Get<IFindTable>());
					Assert.NotNull(ObjectRepository.Get<HudManager>());
					Assert.IsType<FilterEditorSevice>(Workflow.Get<IMultiEntityEditorService<Filter>>());
					Assert.IsType<MassCloneDialogService>(Workflow.Get<IMassCloneDialogService>());
					Assert.NotNull(Workflow.Get<IEncryptedMessageSender>());
				}
				finally
				{
					StopAutoImport();
					ConnectionProvider.IConnectionProvider = previous;
					DropDatabase(db);
				}
			}
		}

		/// <summary>
		/// The worker the modules started would go on importing into the later tests' folders.
		/// </summary>
		private static void StopAutoImport()
		{
			for (var i = 0; i < 100 && !AutoImportWorker.IsStarted; i++)
				System.Threading.Thread.Sleep(100);
			ObjectRepository.Get<AutoImportWorker>()?.Stop();
		}

		private class Observer : ILoadStatusObserver
		{
			public readonly System.Collections.Concurrent.ConcurrentQueue<string> Statuses = new System.Collections.Concurrent.ConcurrentQueue<string>();

			public void OnStatusChanged(string newStatus) => Statuses.Enqueue(newStatus);

			public void OnConnectionLost() { }

			public void OnReconnected() { }
		}

		/// <summary>
		/// Loader on the test PostgreSQL, as a custom server: the bundled server's branch needs the
		/// bundled pgsql\bin\pg_ctl.exe, so the test makes the database with the step that branch
		/// runs (DatabaseLoader.CreateDatabaseIfNotExists). Loader then updates it, initialises the
		/// modules, runs the first-start step and asks the licence/version stand-in named in
		/// servers.txt, which refuses; the start then opens the main window unlicensed.
		/// </summary>
		[Fact]
		public void Loader_LoadsTheDatabaseAndModules_ThenOpensUnlicensedOnTheRefusingServer()
		{
			const string db = "zvtest_programs_loader";
			using (var folder = new ProgramFolder())
			{
				DropDatabase(db);
				var previous = ConnectionProvider.IConnectionProvider;
				var logging = SiAuto.Si.Enabled;
				var server = new LicenseServer.RefusingServer(ServersProvider.ServerInfo, "9.9.9.9", null);
				server.Start();
				try
				{
					DatabaseLoader.CreateDatabaseIfNotExists(db, Pg, null).Wait();
					ConfigDbServer.I.SetCustomServer(Pg, db);
					ConfigUpdates.I.RunnedVersions.Clear();
					LogSessions.LogsDirectory = Path.Combine(folder.Path, "logs");
					Workflow.Clear();
					var observer = new Observer();
					// Outside an Application, WPF reads pack:// URIs (OverrideMetadata's font) once PackUriHelper is loaded.
					Assert.Equal("pack", System.IO.Packaging.PackUriHelper.UriSchemePack);

					var load = Loader.LoadAsync(observer);

					Assert.True(load.Wait(120000));
					Assert.True(load.Result);
					Assert.Equal(new[] { "Connecting to database...", "Loading application..." }, observer.Statuses);
					Assert.True(DatabaseService.IsBuilt(Pg, db));
					Assert.Same(ConfigDbServer.I, ConnectionProvider.IConnectionProvider);
					Assert.True(ConfigUpdates.I.IsRunned("3.2.1.208"));
					Assert.Null(PokerMasterLicenseProvider.PokerMasterLicenseAnswer.TrialInfo(LicenseProvider.Decryptor));
					// The main window's subscription part shows the trial that is not active and the entry limits, only Purchase.
					var main = new MainWindowViewModel();
					var subscription = main.Subscription;
					Assert.Equal((false, true, false, false, "NL25"), (subscription.IsTrialActive, subscription.IsTrialExpired, subscription.IsSubscriptionActive, subscription.IsAllLimitsAvailable, subscription.NLMaxLimitString));
					Assert.Equal((true, false, false), (subscription.PurchaseCommand.CanExecute(null), subscription.AddDaysCommand.CanExecute(null), subscription.ChangePlanCommand.CanExecute(null)));
					// The version part names the stand-in's newest version and offers the update.
					Assert.Equal(("9.9.9.9", false), (main.VersionDialog.NewestVersion, main.VersionDialog.IsUpToDate));
					Assert.True(main.VersionDialog.UpdateToNewestVersionCommand.CanExecute(null));
				}
				finally
				{
					server.Stop();
					StopAutoImport();
					LicenseProvider.TrialInfoAnswer = null;
					LicenseProvider.Decryptor = null;
					PokerMasterLicenseProvider.PokerMasterLicenseAnswer = null;
					VersionProvider.NewestVersion = null;
					SiAuto.Si.Enabled = logging;
					ConfigDbServer.I.IsUsingCustomServer = false;
					ConfigDbServer.I.CustomServerConnection = null;
					ConfigDbServer.I.CustomServerDatabaseName = null;
					ConnectionProvider.IConnectionProvider = previous;
					DropDatabase(db);
				}
			}
		}

		[Fact]
		public void LockConfig_PacksFiltersAndHud_SkippingBaseAndDuplicateIds()
		{
			using (var folder = new ProgramFolder())
			{
				ModelModule.LoadProtoMetadata();
				var store = new SaveLoadObjectProto();
				var filters = PathsProvider.GetAbsoluteDir<Filter>();
				store.SaveObject(filters + @"\1.flt", new Filter { Id = 1, Name = "Steal" });
				store.SaveObject(filters + @"\Sub\2.flt", new Filter { Id = 2, Name = "3bet" });
				store.SaveObject(filters + @"\3.flt", new Filter { Id = 3, Name = "Base", IsBase = true });
				store.SaveObject(filters + @"\copy.flt", new Filter { Id = 1, Name = "Steal copy" });
				store.SaveObject(PathsProvider.GetAbsoluteDir<HudProfile>() + @"\5.hud", new HudProfile { Id = 5, Name = "Hud" });
				Directory.CreateDirectory(PathsProvider.GetAbsoluteDir<ExpressionStat>());
				Directory.CreateDirectory(PathsProvider.GetAbsoluteDir<PopupProfile>());
				var options = new LockConfigOptions { PackId = "7", PackName = "Pro", MaxBb = 100 };

				// The program holds no pack key: without one, locking fails before a file is written.
				Assert.ThrowsAny<Exception>(() => LockConfigHelper.LockConfig(options));
				Assert.Empty(Directory.GetFiles(folder.Path, "*.lflt", SearchOption.AllDirectories));

				// PacksProvider.Key/IV are the settings the code encrypts with: a key of the test's own.
				PacksProvider.Key = Enumerable.Range(1, 16).Select(x => (byte)x).ToArray();
				PacksProvider.IV = new byte[16];
				try
				{
					var result = LockConfigHelper.LockConfig(options);

					Assert.Equal(2, result.FiltersLocked);
					Assert.Equal(1, result.HudProfilesLocked);
					var pack = Path.Combine(folder.Path, "Pro[7]", "Config");
					var locked = Directory.GetFiles(Path.Combine(pack, "Filters"), "*.lflt", SearchOption.AllDirectories)
						.Select(f => ProtoHelper.Deserialize<Filter>(SymmetricCryptHelper.Decrypt(File.ReadAllBytes(f), PacksProvider.Key, PacksProvider.IV)))
						.OrderBy(f => f.Id).ToList();
					Assert.Equal(new[] { 1, 2 }, locked.Select(f => f.Id));
					Assert.All(locked, f => Assert.True(f.IsLocked && f.PackId == "7" && f.PackName == "Pro"));
					Assert.Equal(100, locked[1].HandOptions[HandOptionParameters.BBHiddenRight]);
					var hud = store.LoadObject<HudProfile>(Path.Combine(pack, "HudProfiles", "5.hud"));
					Assert.Equal("7", hud.PackId);
					// Without a licence the pack stays unpurchased; the user's own objects are free.
					Assert.False(LicenseProvider.IsPackPurchased(hud.PackId));
					Assert.True(LicenseProvider.IsPackPurchased(null));
				}
				finally
				{
					PacksProvider.Key = null;
					PacksProvider.IV = null;
				}
			}
		}

		[Fact]
		public void SerialKeyProvider_WritesAndReadsBackTheKeyFile()
		{
			using (new TempDirectory())
			{
				try
				{
					SerialKeyProvider.SerialKey = null;
					Assert.Null(SerialKeyProvider.SerialKey);

					var key = Guid.NewGuid();
					SerialKeyProvider.SetSerialKey(key);
					SerialKeyProvider.SerialKey = null;

					Assert.Equal(key, SerialKeyProvider.SerialKey);

					SerialKeyProvider.ClearKey();
					Assert.False(File.Exists("appoptions"));
					Assert.Null(SerialKeyProvider.SerialKey);
				}
				finally
				{
					SerialKeyProvider.SerialKey = null;
				}
			}
		}

		[Fact]
		public void Update3_2_1_208_AddsTheOmahaGameTypesOnce()
		{
			using (new ProgramFolder())
			{
				try
				{
					// A config of an older version: no Omaha types, and one of them under id 9.
					var old = new ConfigGameTypes().Default();
					old.GameTypes.RemoveAll(x => x.GameType.IsOmaha);
					old.GameTypes[0].Id = 9;
					ConfigGameTypes.I = old;
					old.Save();
					ConfigUpdates.I.RunnedVersions.Remove("3.2.1.208");

					UpdateFirstRunner.Run(new Update3_2_1_208());

					ConfigGameTypes.I = null;
					var gameTypes = ConfigGameTypes.I.GameTypes;
					Assert.Equal(new[] { "Omaha Cash 3-10 max", "Omaha Cash HU", "Omaha Tourney" },
						gameTypes.Where(x => x.GameType.IsOmaha).Select(x => x.Name));
					Assert.Equal(11, gameTypes.Select(x => x.Id).Distinct().Count());
					Assert.True(ConfigUpdates.I.IsRunned("3.2.1.208"));

					// Run once: a later start leaves the user's choice alone.
					gameTypes.RemoveAll(x => x.GameType.IsOmaha);
					UpdateFirstRunner.Run(new Update3_2_1_208());
					Assert.DoesNotContain(ConfigGameTypes.I.GameTypes, x => x.GameType.IsOmaha);
				}
				finally
				{
					ConfigGameTypes.I = null;
				}
			}
		}

		[Fact]
		public void Update3_2_1_177_WidensAllSeatActionsOfOldFiltersToStraddle()
		{
			const Positions tenSeats = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 |
				Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
			using (new ProgramFolder())
			{
				var previous = ObjectRepository.Get<Repository<Filter>>();
				try
				{
					var repository = new Repository<Filter>();
					Workflow.RegisterInstance(repository);
					Filter Saved(int id)
					{
						var filter = new Filter { Id = id, Name = "F" + id };
						filter.Streets.Add(new StreetFilterOptions(Streets.Preflop, new[]
						{
							new ActionInFilter(ActionTypes.Raise, true) { Positions = tenSeats },
							new ActionInFilter(ActionTypes.Call, false) { Positions = Positions.BTN | Positions.CO }
						}.ToList()));
						repository.AddAndSave(filter);
						return filter;
					}
					File.SetLastWriteTime(Saved(1).GetFilePath(), new DateTime(2018, 1, 9));
					Saved(2);

					new Update3_2_1_177().OnUpdatedFirstRun();

					var reloaded = new Repository<Filter>().ListObjects.OrderBy(x => x.Id).Select(x => x.GetAllActions().Select(y => y.Positions).ToArray()).ToList();
					Assert.Equal(new[] { tenSeats | Positions.Straddle, Positions.BTN | Positions.CO }, reloaded[0]);
					Assert.Equal(new[] { tenSeats, Positions.BTN | Positions.CO }, reloaded[1]);
				}
				finally
				{
					Workflow.RegisterInstance(previous);
				}
			}
		}

		[Fact]
		public void SplashScreen_ShowsTheConnectionLostStateUntilReconnected()
		{
			var splash = new SplashScreenViewModel();
			splash.OnStatusChanged("Loading application...");

			splash.OnConnectionLost();
			Assert.Equal("Connecting to server...", splash.Status);

			splash.OnReconnected();
			Assert.Equal("Loading application...", splash.Status);
		}

		private class Download : IDownloadProgressObserver
		{
			public int Size = -1, Received;
			public bool Completed;

			public void OnDownloadStarted() { }

			public void OnDownloadSizeKnown(int size) => Size = size;

			public void OnBytesReceived(int count) => Received += count;

			public void OnDownloadCompleted() => Completed = true;
		}

		[Fact]
		public void UpdateHelper_DownloadsTheUpdateFromTheFilePort()
		{
			using (var folder = new ProgramFolder())
			{
				var package = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
				File.WriteAllBytes(Path.Combine(folder.Path, "package.zip"), package);
				var server = new LicenseServer.RefusingServer(ServersProvider.ServerInfo, null, Path.Combine(folder.Path, "package.zip"));
				server.Start();
				var previous = ObjectRepository.Get<EncryptedMessageSender>();
				Workflow.RegisterInstance(new EncryptedMessageSender(null, null, new ClientPacketHeader("fp", null, null, "machine", new string[0], "3.2.1.208"), null));
				try
				{
					var observer = new Download();
					Assert.True(UpdateHelper.DownloadUpdateAsync(observer).Wait(30000));

					Assert.Equal(package, File.ReadAllBytes("update.zip"));
					Assert.Equal(package.Length, observer.Size);
					Assert.Equal(package.Length, observer.Received);
					Assert.True(observer.Completed);
				}
				finally
				{
					server.Stop();
					Workflow.RegisterInstance(previous);
				}
			}
		}

		[Fact]
		public void UpdateHelper_ADownloadCutShort_Fails()
		{
			using (new ProgramFolder())
			{
				// The file port announces 3000 bytes, sends 1000 and closes.
				var listener = new TcpListener(IPAddress.Loopback, ServersProvider.ServerInfo.FileRequestPort);
				listener.Start();
				Task.Run(() =>
				{
					using (var client = listener.AcceptTcpClient())
					using (var stream = client.GetStream())
					{
						MessageSenderClient.Read(stream);
						stream.Write(BitConverter.GetBytes(3000), 0, 4);
						stream.Write(new byte[1000], 0, 1000);
					}
				});
				var previous = ObjectRepository.Get<EncryptedMessageSender>();
				Workflow.RegisterInstance(new EncryptedMessageSender(null, null, new ClientPacketHeader("fp", null, null, "machine", new string[0], "3.2.1.208"), null));
				try
				{
					var observer = new Download();
					var download = UpdateHelper.DownloadUpdateAsync(observer);

					Assert.IsType<IOException>(Assert.Throws<AggregateException>(() => download.Wait(30000)).InnerException);
					Assert.False(observer.Completed);
				}
				finally
				{
					listener.Stop();
					Workflow.RegisterInstance(previous);
				}
			}
		}

		[Fact]
		public void Update3_1_17_TurnsTheSecondDiagramSwitchesIntoAlternativeRangeOnes()
		{
			var cache = typeof(ConfigPreflopDiagram).GetField("_i", BindingFlags.NonPublic | BindingFlags.Static);
			using (new TempDirectory())
			{
				try
				{
					cache.SetValue(null, null);
					var config = ConfigPreflopDiagram.I;
					config.DoNotDisplayDoubleDiagramInHUD = true;
					config.DisplaySecondDiagramSeparateInStatsPopup = true;

					new Update3_1_17().OnUpdatedFirstRun();

					Assert.False(config.DisplayAlternativeRangeInHUD);
					Assert.True(config.DisplayAlternativeRangeInPopups);
					Assert.True(config.DisplayAlternativeRangeInStatInfo);
					Assert.True(config.SeparateAlternativeRangeInStatInfo);

					config.DoNotDisplaySecondDiagramAtAll = true;
					new Update3_1_17().OnUpdatedFirstRun();

					Assert.False(config.DisplayAlternativeRangeInPopups || config.DisplayAlternativeRangeInStatInfo);
				}
				finally
				{
					cache.SetValue(null, null);
				}
			}
		}
	}
}
