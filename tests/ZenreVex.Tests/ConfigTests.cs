using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Common;
using Microsoft.Practices.Prism.Events;
using Npgsql;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.Tests
{
	/// <summary>
	/// Pages of the settings window: each edits its settings object, saves it only when changed, resets it to
	/// its default, and the databases page drops a database only when the user says yes.
	/// </summary>
	public class ConfigTests : IDisposable
	{
		private static readonly ServerConnection Pg = new ServerConnection { Host = "127.0.0.1", Port = 5432, User = "postgres", Password = "postgres" };

		private readonly TempDirectory _dir = new TempDirectory();
		private readonly IEventAggregator _bus = Workflow.EventAggregator;
		private readonly IMessageDialogService _previousDialogs = ObjectRepository.Get<IMessageDialogService>();
		private readonly Dialogs _dialogs = new Dialogs();

		/// <summary>
		/// Answers the pages' questions as the test says and keeps them.
		/// </summary>
		private sealed class Dialogs : IMessageDialogService
		{
			public MessageBoxResult Answer;
			public readonly List<string> Asked = new List<string>();

			public MessageBoxResult ShowYesNoCancelDialog(string msg, bool isWarning = false)
			{
				Asked.Add(msg);
				return Answer;
			}

			public void ShowOkDialog(string msg) => Asked.Add(msg);
		}

		public ConfigTests()
		{
			Workflow.EventAggregator = new EventAggregator();
			Workflow.RegisterInstance<IMessageDialogService>(_dialogs);
			ForgetLoadedConfigs();
		}

		public void Dispose()
		{
			ForgetLoadedConfigs();
			Workflow.RegisterInstance(_previousDialogs);
			Workflow.EventAggregator = _bus;
			_dir.Dispose();
		}

		/// <summary>
		/// Drops the cached ConfigX.I instances and their file registrations, so the next use loads the file
		/// again from the current working directory.
		/// </summary>
		private static void ForgetLoadedConfigs()
		{
			Forget<ConfigStatsPopupGeneral>("_i");
			Forget<ConfigGameTypes>("map");
			Forget<ConfigAutoImport>("_instance");
		}

		private static void Forget<T>(string cacheField) where T : SingleFileObject<T>, new()
		{
			typeof(SingleFileObject<T>).GetField("_isRegistered", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			typeof(T).GetField(cacheField, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		private static string ConfigFile<T>() => Path.Combine(Environment.CurrentDirectory, "Config", typeof(T).Name + ".cg");

		[Fact]
		public void StatsPopupPage_SavesOnlyChanges_AndAFreshLoadReadsThemBack()
		{
			var page = new ConfigStatsPopupGeneralViewModel(ConfigStatsPopupGeneral.I);
			Assert.False(page.SaveIfChanged());
			Assert.False(File.Exists(ConfigFile<ConfigStatsPopupGeneral>()));

			// Switching off what is on by default and a zero delay must survive the file too.
			page.OpenAssignedPopupOnMouseClick = false;
			page.HideDefaultPopupIfAssigned = false;
			page.StatsPopupOnHoverDelayInHud = 0;
			page.StatsPopupOnHoverDelayInPopup = 300;
			Assert.True(page.SaveIfChanged());
			// What was saved is the page's new baseline.
			Assert.False(page.SaveIfChanged());

			ForgetLoadedConfigs();
			var loaded = ConfigStatsPopupGeneral.I;
			Assert.False(loaded.OpenAssignedPopupOnMouseClick);
			Assert.False(loaded.HideDefaultPopupIfAssigned);
			Assert.Equal(0, ConfigStatsPopupGeneral.HoverDelay(true));
			Assert.Equal(300, ConfigStatsPopupGeneral.HoverDelay(false));
		}

		[Fact]
		public void StatsPopupPage_ResetAsksFirst_ThenSavesTheDefaults()
		{
			var config = ConfigStatsPopupGeneral.I;
			config.OpenAssignedPopupOnMouseClick = false;
			config.StatsPopupOnHoverDelayInHud = 50;
			config.StatsPopupOnHoverDelayInPopup = 300;
			var page = new ConfigStatsPopupGeneralViewModel(config);

			_dialogs.Answer = MessageBoxResult.No;
			page.ResetToDefaultCommand.Execute(null);
			Assert.Single(_dialogs.Asked);
			Assert.Equal(50, page.StatsPopupOnHoverDelayInHud);
			Assert.False(page.SaveIfChanged());

			_dialogs.Answer = MessageBoxResult.Yes;
			page.ResetToDefaultCommand.Execute(null);
			Assert.True(page.SaveIfChanged());

			ForgetLoadedConfigs();
			var loaded = ConfigStatsPopupGeneral.I;
			var defaults = new ConfigStatsPopupGeneral();
			Assert.Equal(
				new object[] { defaults.OpenAssignedPopupOnMouseClick, defaults.HideDefaultPopupIfAssigned, defaults.StatsPopupOnHoverDelayInHud, defaults.StatsPopupOnHoverDelayInPopup },
				new object[] { loaded.OpenAssignedPopupOnMouseClick, loaded.HideDefaultPopupIfAssigned, loaded.StatsPopupOnHoverDelayInHud, loaded.StatsPopupOnHoverDelayInPopup });
		}

		[Fact]
		public void AutoImportPage_OnAFreshConfig_SavesNothingUnchanged()
		{
			// The page holds an empty side tracker connection where a fresh config may have none.
			Assert.False(new ConfigAutoImportViewModel(ConfigAutoImport.I).SaveIfChanged());
			Assert.False(File.Exists(ConfigFile<ConfigAutoImport>()));
		}

		[Fact]
		public void GameTypesListPage_SavesAddedAndRemovedItems_AndResetsToTheDefaultList()
		{
			var defaultNames = ConfigGameTypes.I.Default().GameTypes.Select(x => x.Name).ToList();
			var page = new ConfigGameTypesViewModel(ConfigGameTypes.I);
			var list = page.GameTypes;
			Assert.False(page.SaveIfChanged());
			Assert.False(File.Exists(ConfigFile<ConfigGameTypes>()));

			// Two game types added in one visit, the first default one removed.
			list.AddNewItemCommand.Execute(null);
			list.SelectedItem.Name = "PLO 6 max";
			list.SelectedItem.GameType.IsOmaha = true;
			list.AddNewItemCommand.Execute(null);
			list.SelectedItem.Name = "Zoom";
			list.SelectedItem.GameType.IsZoom = true;
			list.RemoveItemCommand.Execute(list.Items[0]);
			Assert.True(page.SaveIfChanged());

			ForgetLoadedConfigs();
			var loaded = ConfigGameTypes.I;
			Assert.Equal(defaultNames.Skip(1).Concat(new[] { "PLO 6 max", "Zoom" }), loaded.GameTypes.Select(x => x.Name));
			Assert.Equal(loaded.GameTypes.Count, loaded.GameTypes.Select(x => x.Id).Distinct().Count());
			var plo = loaded.GameTypes.Single(x => x.Name == "PLO 6 max").GameType;
			Assert.True(plo.IsOmaha && !plo.IsHoldem);
			Assert.True(loaded.GameTypes.Single(x => x.Name == "Zoom").GameType.IsZoom);

			page = new ConfigGameTypesViewModel(loaded);
			Assert.False(page.SaveIfChanged());
			page.ResetToDefault();
			Assert.Equal(defaultNames, page.GameTypes.Items.Select(x => x.Name));
			Assert.True(page.SaveIfChanged());
			ForgetLoadedConfigs();
			Assert.Equal(defaultNames, ConfigGameTypes.I.GameTypes.Select(x => x.Name));
		}

		[Fact]
		public void PlayerAliasesPage_StoresANewAliasWithItsPlayers()
		{
			var page = new ZenreVex.Common.ConfigPlayerAliasesViewModel();
			page.AddAliasCommand.Execute(null);
			page.Aliases.Single().Players.Add(new Poker.NicknameRoom { Nickname = "Villain", Room = Poker.Rooms.PokerStars });
			page.Save();
			Assert.Equal("Villain", Workflow.Get<ZenreVex.Common.Repository<PlayerAlias>>().ListObjects.Single().Players.Single().Nickname);
		}

		[Fact]
		public void DatabasesPage_RemovesADatabaseOnlyWhenTheUserSaysYes()
		{
			const string name = "zvtest_config_remove";
			var cache = typeof(ConfigDbServer).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
			var previousServer = cache.GetValue(null);
			Sql("DROP DATABASE IF EXISTS " + name + " WITH (FORCE)");
			Sql("CREATE DATABASE " + name);
			try
			{
				cache.SetValue(null, new ConfigDbServer { BundledServerConnection = Pg });
				var database = new DatabaseViewModel(name);
				var other = new DatabaseViewModel("zvtest_config_other");
				var page = new ConfigDatabasesViewModel { Databases = new ObservableCollection<DatabaseViewModel> { database, other }, SelectedDatabase = database };

				_dialogs.Answer = MessageBoxResult.No;
				page.RemoveDatabaseCommand.Execute(database);
				Assert.Contains(name, Assert.Single(_dialogs.Asked));
				Assert.True(Exists(name));
				Assert.Equal(2, page.Databases.Count);

				_dialogs.Answer = MessageBoxResult.Yes;
				page.RemoveDatabaseCommand.Execute(database);
				Assert.False(Exists(name));
				Assert.Equal(new[] { other }, page.Databases);
				Assert.Same(other, page.SelectedDatabase);
			}
			finally
			{
				cache.SetValue(null, previousServer);
				Sql("DROP DATABASE IF EXISTS " + name + " WITH (FORCE)");
			}
		}

		private static void Sql(string sql)
		{
			NpgsqlConnection.ClearAllPools();
			using (var conn = Pg.Open())
				sql.ExecuteNonQuery(conn);
		}

		private static bool Exists(string database)
		{
			using (var conn = Pg.Open())
				return "SELECT datname FROM pg_database".ExecuteQuery(dr => dr.GetString(0), conn).Contains(database);
		}
	}
}
