/*
 * Holds the application's SmartInspect logging sessions: fixed named sessions built in the static
 * constructor, plus caches that create per-table, per-window, per-player-table and per-connection
 * sessions on demand. Enable points SmartInspect at a named pipe and a log file, applies the
 * logging configuration, and subscribes so each later config change re-applies it. The table
 * caches share SessionsLock, while the PokerMaster cache locks on its own dictionary. Each new
 * session takes its Active flag from the current config.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Common;
using Common.CompositeEvents;
using static Common.Workflow;
using Gurock.SmartInspect;
using CalsaLia.PokerMasterCore.Services;
using ZenreVex.Config;
using ZenreVex.Poker;
using CalsaLiaLive;

namespace ZenreVex.Common
{
    public class LogSessions
    {
        /// <summary>
        /// Fixed sessions, each named after its field, except SideSoftwareMessages, which is named
        /// "Messages"; all are created once in the static constructor.
        /// </summary>
        public static SessionAdvanced Main;
        public static SessionAdvanced Network;
        public static SessionAdvanced Import;
        public static SessionAdvanced AutoImport;
        public static SessionAdvanced Database;
        public static SessionAdvanced UserActions;
        public static SessionAdvanced Hud;
        public static SessionAdvanced Config;
        public static SessionAdvanced Replayer;
        public static SessionAdvanced RangeResearch;
        public static SessionAdvanced Notes;
        public static SessionAdvanced Editor;
        public static SessionAdvanced FilterEditor;
        public static SessionAdvanced SideSoftwareMessages;
        public static SessionAdvanced TrafficSniffer;
        public static SessionAdvanced PokerMaster;
        public static SessionAdvanced Live;

        /// <summary>
        /// Caches filled on demand; the first three are guarded by SessionsLock and follow
        /// EnableHudLogging, the last is guarded by locking the dictionary itself and follows
        /// IsPokerMasterLoggingEnabled.
        /// </summary>
        private static Dictionary<string, SessionAdvanced> _tables;
        private static Dictionary<nint, SessionAdvanced> _handsToTableSessions;
        private static Dictionary<NicknameTableKey, SessionAdvanced> _nicknameTableSessions;
        private static Dictionary<SourceDestination, SessionAdvanced> _pokerMasterSessions;

        /// <summary>
        /// Defaults to a logs folder under the current directory; because the static constructor
        /// runs before any member is touched, a value assigned here before Enable replaces that
        /// default.
        /// </summary>
        public static string LogsDirectory;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Enable()
        {
            SiAuto.Si.AppName = "CalsaLia";

            //Put logs in proper directory
            string logDirectory = LogsDirectory;
            DirectoryHelper.CreateIfNotExists(logDirectory);
            string filePath = logDirectory + "\\logs.sil";
            // Output goes both to a named pipe and to a file capped at 1000 MB with weekly
            // rotation; for example, LogsDirectory C:\App\logs writes C:\App\logs\logs.sil.
            SiAuto.Si.Connections = $"pipe(), file(filename=\"{filePath}\", maxsize=\"{1000}MB\", rotate=weekly)";
            SiAuto.Si.Enabled = true;
            SiAuto.Main.ClearAll();

            // Applies the current settings now; the subscription below re-applies them whenever
            // the ConfigLogging singleton changes.
            SetupSessions(ConfigLogging.I);

            EventAggregator.GetEvent<SingletonChanged<ConfigLogging>>().Subscribe(SetupSessions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetupSessions(ConfigLogging configLogging)
        {
            // The passed config is only logged as JSON; every flag below is read from
            // ConfigLogging.I.
            Main.LogString("ConfigLogging", JsonHelper.Serialize(configLogging));

            Hud.Active = ConfigLogging.I.EnableHudLogging;
            // Every cached table, window and player-table session follows the HUD flag, so
            // sessions created before a config change are switched as well.
            lock (SessionsLock)
            {
                _tables.Values.ForEach(x => x.Active = ConfigLogging.I.EnableHudLogging);
                _handsToTableSessions.Values.ForEach(x => x.Active = ConfigLogging.I.EnableHudLogging);
                _nicknameTableSessions.Values.ForEach(x => x.Active = ConfigLogging.I.EnableHudLogging);
            }
            AutoImport.Active = ConfigLogging.I.EnableAutoImportLogging;
            Database.Active = ConfigLogging.I.EnableDatabaseLogging;
            PokerMaster.Active = ConfigLogging.I.IsPokerMasterLoggingEnabled;
            // PokerMaster sessions are guarded by their own dictionary, matching
            // GetPokerMasterSession.
            lock (_pokerMasterSessions)
                _pokerMasterSessions.Values.ForEach(x => x.Active = ConfigLogging.I.IsPokerMasterLoggingEnabled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnStart()
        {
            // Writes environment facts once at startup; the version is read from CalsaLia.exe,
            // resolved against the current directory.
            Main.LogSystem();

            Main.LogString("Version", FileVersionInfo.GetVersionInfo("CalsaLia.exe").FileVersion);
            Main.LogObject("CurrentCulture", (object) System.Threading.Thread.CurrentThread.CurrentCulture.ToString());
            Main.LogObject("CurrentUICulture", (object) System.Threading.Thread.CurrentThread.CurrentUICulture.ToString());
            Main.LogString("Default language", LanguageHelper.GetDefaultLanguage().ToString());
            Main.LogString("Current Language", ConfigLanguage.I.Language.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetSession(NicknameRoom player, string tableName)
        {
            // The key compares Player and TableName by value, so the same player at the same table
            // gets the same session, named for example "abc,T1".
            var input = new NicknameTableKey { Player = player, TableName = tableName };

            lock(SessionsLock)
            {
                if (_nicknameTableSessions.TryGetValue(input, out var result))
                    return result;

                result = new SessionAdvanced(SiAuto.Si, player.Nickname + "," + tableName)
                {
                    Active = ConfigLogging.I.EnableHudLogging,
                };
                _nicknameTableSessions.Add(input, result);
                return result;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetPokerMasterSession(PacketReceivedEventArgs e)
        {
            var pokerMasterSessions = _pokerMasterSessions;

            lock (pokerMasterSessions)
            {
                SourceDestination sourceDestination = new SourceDestination(e.IPSource, e.Source.Port,
                    e.IPDestination, e.Destination.Port);

                if (_pokerMasterSessions.TryGetValue(sourceDestination, out var session))
                    return session;

                _pokerMasterSessions.Add(sourceDestination, session
                    = new SessionAdvanced(SiAuto.Si,
                        $"PM {sourceDestination.IPSource}:{sourceDestination.PortSource}->{sourceDestination.PortDestination}"));

                session.Active = ConfigLogging.I.IsPokerMasterLoggingEnabled;

                return session;
            }
        }

        /// <summary>
        /// Gets or creates session for specific table
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetTableSession(nint tableHwnd)
        {
            lock(SessionsLock)
            {
                // Keyed by window handle; the session name is the handle in decimal, so handle
                // 0x1A2B gives "6699".
                if(!_handsToTableSessions.TryGetValue(tableHwnd, out var result))
                {
                    result = new SessionAdvanced(SiAuto.Si, tableHwnd.ToString())
                    {
                        Active = ConfigLogging.I.EnableHudLogging
                    };
                    _handsToTableSessions.Add(tableHwnd, result);
                }

                return result;
            }
        }

        /// <summary>
        /// Gets or creates session for specific table
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionAdvanced GetSession(string tableName)
        {
            lock(SessionsLock)
            {
                // A null name maps to a fixed placeholder key, so all unnamed tables share one
                // session instead of Dictionary throwing on a null key.
                tableName = tableName ?? "Null TableNameMask";
                if(!_tables.TryGetValue(tableName, out var result))
                {
                    result = new SessionAdvanced(SiAuto.Si, tableName)
                    {
                        Active = ConfigLogging.I.EnableHudLogging
                    };
                    _tables.Add(tableName, result);
                }

                return result;
            }
        }

        /// <summary>
        /// Removes the session from the table-name cache first, and only if it is absent there,
        /// from the player-table cache; window-handle and PokerMaster sessions are never removed
        /// here. The cast throws if ses is not a SessionAdvanced.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveSession(Session ses)
        {
            lock(SessionsLock)
            {
                if(!_tables.RemoveFirstValue((SessionAdvanced)ses))
                {
                    //If session is not found in _tables, then result should be in _nicknameTableSessions
                    _nicknameTableSessions.RemoveFirstValue((SessionAdvanced)ses);
                }
            }
        }

        /// <summary>
        /// Runs before the first use of any member, so all fixed sessions, caches and SessionsLock
        /// exist before Enable or any getter runs.
        /// </summary>
        static LogSessions()
        {
            LogsDirectory = Environment.CurrentDirectory + "\\logs";

            Main = new SessionAdvanced(SiAuto.Si, "Main");
            Network = new SessionAdvanced(SiAuto.Si, "Network");
            Import = new SessionAdvanced(SiAuto.Si, "Import");
            AutoImport = new SessionAdvanced(SiAuto.Si, "AutoImport");
            Database = new SessionAdvanced(SiAuto.Si, "Database");
            UserActions = new SessionAdvanced(SiAuto.Si, "UserActions");
            Hud = new SessionAdvanced(SiAuto.Si, "Hud");
            Config = new SessionAdvanced(SiAuto.Si, "Config");
            Replayer = new SessionAdvanced(SiAuto.Si, "Replayer");
            RangeResearch = new SessionAdvanced(SiAuto.Si, "RangeResearch");
            Notes = new SessionAdvanced(SiAuto.Si, "Notes");
            Editor = new SessionAdvanced(SiAuto.Si, "Editor");
            FilterEditor = new SessionAdvanced(SiAuto.Si, "FilterEditor");
            SideSoftwareMessages = new SessionAdvanced(SiAuto.Si, "Messages");
            TrafficSniffer = new SessionAdvanced(SiAuto.Si, "TrafficSniffer");
            PokerMaster = new SessionAdvanced(SiAuto.Si, "PokerMaster");
            Live = new SessionAdvanced(SiAuto.Si, "Live");

            _tables = new Dictionary<string, SessionAdvanced>();
            _handsToTableSessions = new();
            _nicknameTableSessions = new();
            _pokerMasterSessions = new();

            SessionsLock = new object();
        }

        private static object SessionsLock;

        /// <summary>
        /// Has no Equals or GetHashCode override, so dictionary lookups use the default value-type
        /// comparison of both fields.
        /// </summary>
        private struct NicknameTableKey
        {
            public NicknameRoom Player;
            public string TableName;
        }
    }
}
