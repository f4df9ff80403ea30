/*
 * Runs the application's startup sequence and reports progress through an ILoadStatusObserver.
 * LoadAsync checks for administrator rights, prepares the PostgreSQL database and applies its
 * updates, then initializes the modules. It then connects to the server through the
 * EncryptedMessageSender, checks the client version and fetches license, trial and PokerMaster
 * data, recording telemetry along the way. It returns true only when every step finishes, and
 * false when the version is unsupported or a required update was started. ComponentLoad is a
 * shorter synchronous path that starts the bundled server and initializes the modules, with no
 * server connection or license requests.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Providers;
using ZenreVex.Database;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.PokerMaster;
using ZenreVex.Telemetry;

namespace ZenreVex
{
	public class Loader
	{
		/// <summary>
		/// Restarted at the top of each LoadAsync call, so its elapsed time is measured from the
		/// most recent load.
		/// </summary>
		public static Stopwatch LoadingClock;
		
		public static async Task<bool> LoadAsync(ILoadStatusObserver observer)
		{
			LoadingClock = Stopwatch.StartNew();
			
			LogSessions.Enable();
			LogSessions.OnStart();

			// Shows the message, tracks the event and calls ShutDown when the process lacks
			// administrator rights.
			if (!WindowsRolesHelper.IsAdministrator())
			{
				MessageBox.Show("Please, start application from Administrator. (Right click on CalsaLia's icon -> Run as Administrator)");
				Telemetric.Main.TrackEvent(TeleEvents.RunNotFromAdmin);
				
				ApplicationHelper.ShutDown();
			}

			observer.OnStatusChanged("Connecting to database...");

			LogSessions.Config.LogString("ConfigDbServer", JsonHelper.Serialize(ConfigDbServer.I));
			LogSessions.Config.LogString("ConfigGameTypes", JsonHelper.Serialize(ConfigGameTypes.I));
			
			await DatabaseLoader.LoadAsync(observer);

			if (!ConfigDbServer.I.IsUsingCustomServer)
			{
				// Only for the non-custom server: a database that exists but is not built is
				// dropped, so the next call creates it fresh. For example, a database left
				// half-built by an earlier run is recreated rather than used.
				if (await Task<bool>.Factory.StartNew(() =>PgDatabaseHelper.DatabaseExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection) &&
													  !DatabaseService.IsBuilt(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName)))
				{
						PgDatabaseHelper.DropDatabase(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName);
				}

				await DatabaseLoader.CreateDatabaseIfNotExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection, observer);
			}

			// Set after the database exists, so the UpdateDatabase call below works through this
			// configuration.
			ConnectionProvider.IConnectionProvider = ConfigDbServer.I;

			await Task.Factory.StartNew(DatabaseService.UpdateDatabase);

			string pgVersion = PgDatabaseHelper.GetVersion();

			LogSessions.Database.LogString("PostgreSQL version", pgVersion);
			Telemetric.SetContextProperty(TeleProperties.PgVersion, pgVersion);

			observer.OnStatusChanged("Loading application...");

			// Module initialization and the first-run update run on a worker thread;
			// OverrideMetadata runs afterwards on the calling thread.
			await Task.Factory.StartNew(() =>
			{
				new ZenreVexModule().Initialize(null);

				UpdateFirstRunner.Run(new Update3_2_1_208());
			});

			ZenreVexModule.OverrideMetadata();

			// The observer is put into its disconnected state while the key request retries, and
			// OnReconnected clears it once the request returns.
			observer.OnConnectionLost();

			EncryptedMessageSender sender = Workflow.Get<EncryptedMessageSender>();

			// Registers the resolved sender with Workflow; every later request in this method goes
			// through this one instance.
			Workflow.RegisterInstance(sender);

			await sender.RequestKeyUntilConnectedAsync(observer);

			observer.OnReconnected();

			LogSessions.Main.LogMessage("Connected to server");

			VersionInfo versionInfo = await sender.RequestUntilConnectedAsync(new VersionInfoRequest { CurrentClientVersion = VersionProvider.VersionString.ToString() }, observer);

			// The unsupported message stays on screen for three seconds before loading stops.
			if (versionInfo.IsUnsupported)
			{
				observer.OnStatusChanged(ZenreVex.Properties.MainWindow.UnsupportedVersion);
				await Task.Delay(3000);

				return false;
			}

			// A required update is downloaded only when the server's current version differs from
			// the local version string; loading then stops with false.
			if (versionInfo.IsRequired && versionInfo.CurrentVersion != VersionProvider.VersionString.ToString())
			{
				observer.OnStatusChanged(ZenreVex.Properties.MainWindow.DownloadingRequiredUpdate);

				await UpdateHelper.DownloadAndUpdate(new DownloadProgressObserver());

				return false;
			}
			
			VersionProvider.VersionInfo = versionInfo;

			ExternalUrlProvider.ReadLinksFromVersionInfo(versionInfo);

			// Without a serial key the trial path is used; the decryptor is copied from the sender
			// after the request and decodes the trial answer.
			if (SerialKeyProvider.SerialKey == null)
			{
				Telemetric.SetContextProperty(TeleProperties.HasSerialKey, false);

				LicenseProvider.TrialInfoAnswer = await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), observer);
				LicenseProvider.Decryptor = sender.Decryptor;

				Telemetric.SetContextProperty(TeleProperties.HasActiveTrial, LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
				Telemetric.SetContextProperty(TeleProperties.HasExpiredTrial, !LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
				Telemetric.Main.TrackMetric(TeleMetrics.TrialDaysLeft, LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).DaysLeft);
			}
			else
			{
				Telemetric.SetContextProperty(TeleProperties.HasSerialKey, true);

				LicenseProvider.LicenseInfoAnswer = await sender.RequestUntilConnectedAsync(new LicenseInfoRequest(), observer);

				LicenseProvider.Decryptor = sender.Decryptor;

				var subscriptionInfo = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);

				if (subscriptionInfo != null)
				{
					if (subscriptionInfo.IsActive)
					{
						Telemetric.SetContextProperty(TeleProperties.HasActiveSubscription, true);
						// The two branches swap the subtraction so the metric stays positive: a
						// subscription that ended 3 days ago reports 3, as does one with 3 days
						// left.
						Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft, (subscriptionInfo.DateEnds - DateTime.Now).TotalDays);
					}
					else
					{
						Telemetric.SetContextProperty(TeleProperties.HasExpiredSubsctiption, true);
						Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft, (DateTime.Now - subscriptionInfo.DateEnds).TotalDays);
					}

					Telemetric.SetContextProperty(TeleProperties.NLMaxBB, subscriptionInfo.NlCashMaxBb);
					Telemetric.SetContextProperty(TeleProperties.LimMaxBB, subscriptionInfo.LimCashMaxBb);
					Telemetric.SetContextProperty(TeleProperties.TrnyMaxBuyIn, subscriptionInfo.MaxBuyinInCents);
				}
			}
			
			ModelModule.RemoveHighlyLockedMultiEntities<HudProfile>();
			ModelModule.RemoveHighlyLockedMultiEntities<PopupProfile>();

			// Decoded with LicenseProvider.Decryptor, which was set in either branch above.
			PokerMasterLicenseAnswer pokerMasterLicenseAnswer = await sender.RequestUntilConnectedAsync(new PokerMasterLicenseRequest(), observer);
			PokerMasterLicenseProvider.PokerMasterLicenseAnswer = pokerMasterLicenseAnswer;
			
			if (pokerMasterLicenseAnswer != null)
			{
				pokerMasterLicenseAnswer.Log(LogSessions.PokerMaster, LicenseProvider.Decryptor);
				
				// With no trial info the null-conditional yields null for both properties, and the
				// days metric falls back to 0.
				Telemetric.SetContextProperty(TeleProperties.HasActivePokerMasterTrial, pokerMasterLicenseAnswer.TrialInfo(LicenseProvider.Decryptor)?.IsActive);
				Telemetric.SetContextProperty(TeleProperties.HasExpiredPokerMasterTrial, !pokerMasterLicenseAnswer.TrialInfo(LicenseProvider.Decryptor)?.IsActive);
				Telemetric.Main.TrackMetric(TeleMetrics.DaysPokerMasterTrialLeft, (pokerMasterLicenseAnswer.TrialInfo(LicenseProvider.Decryptor))?.DaysLeft ?? 0);
				
				var subInfo = pokerMasterLicenseAnswer.PokerMasterSubscriptionInfo(LicenseProvider.Decryptor);

				if (subInfo != null)
				{
					// Having subscription info marks PokerMaster as relevant to the user, and Save
					// stores that setting.
					ConfigPokerMaster.I.IsRelevantToUser = true;
					ConfigPokerMaster.I.Save();

					Telemetric.SetContextProperty(TeleProperties.HasActivePokerMasterSubscription, subInfo.IsActive);
					Telemetric.SetContextProperty(TeleProperties.PokerMasterSubscriptionType, subInfo.IsHyper ? "HYPER" : "STANDARD");
					Telemetric.Main.TrackMetric(TeleMetrics.DaysPokerMasterSubscriptionLeft, subInfo.DaysLeft);
				}
			}
			else
			{
				LogSessions.PokerMaster.LogMessage("PokerMaster license is NULL");
			}

			// The live module starts last, so it runs only after the version and license checks
			// passed.
			await Task.Run(() => new LiveModule().Initialize());
			
			return true;
		}

		public static void ComponentLoad()
		{
			LogSessions.Enable();
			LogSessions.OnStart();

			new global::Common.CommonModule().Initialize();

			// Uses the bundled server's data directory and port, starting the server only if it is
			// not already active.
			if (!PgBundledServerHelper.IsServerActive(ConfigDbServer.I.DataDirectory, LogSessions.Database))
			{
				PgBundledServerHelper.StartServer(ConfigDbServer.I.DataDirectory, ConfigDbServer.I.BundledServerConnection.Port, DatabaseLogFilesHelper.GetLogFileName());
			}

			ConnectionProvider.IConnectionProvider = ConfigDbServer.I;

			// Proto metadata is loaded before the module is initialized and its metadata
			// overridden.
			ModelModule.LoadProtoMetadata();

			new ZenreVexModule().Initialize(null);

			ZenreVexModule.OverrideMetadata();
		}
	}
}
