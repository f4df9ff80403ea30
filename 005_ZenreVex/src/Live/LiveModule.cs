using System;
using System.Collections.Generic;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Services;
using CalsaLiaLive;
using CalsaLiaLive.LiveActions;
using CalsaLiaLive.Traffic;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.PokerMaster;
using ZenreVex.PokerMaster.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    /// <summary>
    /// Creates the live services, registers them and starts following the PokerMaster traffic of
    /// the emulators. Capture starts only for a user PokerMaster is relevant to: one who has had
    /// a PokerMaster subscription or has an active PokerMaster trial.
    /// </summary>
    public class LiveModule
    {
        public void Initialize()
        {
            LogSessions.Live.EnterMethod("LiveModule.Initialize");
            try
            {
                ConfigPokerMaster configPokerMaster = ConfigPokerMaster.I;
                Workflow.RegisterInstance<IPokerMasterSessionRepository>(configPokerMaster);

                var decryptor = new PokerMasterBodyDecryptor();
                Workflow.RegisterInstance<IPokerMasterBodyDecryptor>(decryptor);

                var liveHhSaver = new LiveHhSaver { Directory = ConfigRooms.I.GetLiveHandsSavingDirectory(Rooms.PokerMaster) };
                Workflow.RegisterInstance<ILiveHandsSaver>(liveHhSaver);

                var liveHhHelper = new LiveHhHelper(new WPNHandToHhConverter(), liveHhSaver,
                    new LiveAutoImportService(new AutoImportHelper()), LogSessions.Live);
                Workflow.RegisterInstance(liveHhHelper);

                var tableHwndProvider = new TableHwndByProcessProviderMixed
                {
                    _providers = new List<ITableHwndByProcessProvider>
                    {
                        new NoxTableHwndProvider(),
                        new MemuTableHwndProvider { _LocalIpAdressHelper = new LocalIpAdressHelper() },
                        new MomoTableHwndProvider()
                    }
                };
                Workflow.RegisterInstance<ITableHwndByProcessProvider>(tableHwndProvider);

                var gameFlowManager = new PokerMasterGameFlowManager();
                Workflow.RegisterInstance(gameFlowManager);

                var duplicateTableChecker = new PokerMasterDuplicateTableChecker { _cache = new Dictionary<long, SourceDestination>() };
                Workflow.RegisterInstance(duplicateTableChecker);

                var trafficService = new PokerMasterTrafficService(configPokerMaster, decryptor, gameFlowManager,
                    duplicateTableChecker, tableHwndProvider, liveHhHelper);
                Workflow.RegisterInstance(trafficService);

                PokerMasterTrialInfo trial = PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.TrialInfo(LicenseProvider.Decryptor);
                if (!configPokerMaster.IsRelevantToUser && trial?.IsActive != true)
                {
                    LogSessions.Live.LogMessage("PokerMaster is not used, traffic is not captured");
                    return;
                }

                if (!WinPCapInstallHelper.IsWinPCapInstalled())
                {
                    LogSessions.Live.LogMessage("Installing WinPcap");
                    WinPCapInstallHelper.Install();
                }

                var trafficSniffer = new TrafficSniffer(configPokerMaster.TrafficFilter, LogSessions.TrafficSniffer);
                trafficSniffer.PacketReceived += trafficService.HandlePacket;
                Workflow.RegisterInstance(trafficSniffer);

                int devicesCount = trafficSniffer.Start();
                LogSessions.Live.LogMessage($"Traffic capture started on {devicesCount} devices");
            }
            catch (Exception ex)
            {
                LogSessions.Live.LogException("Failed to start live services", ex);
            }
            finally
            {
                LogSessions.Live.LeaveMethod("LiveModule.Initialize");
            }
        }
    }
}
