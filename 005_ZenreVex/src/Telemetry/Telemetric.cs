/*
 * Sends usage telemetry through one shared Application Insights client. A static constructor sets
 * up the session, user, version and device context on that client and subscribes to
 * application-closing and manual-import events. Callers then send events either directly or
 * through helpers that turn name/value pairs into metrics or send a named event only once per
 * process. The companion classes supply the fixed human-readable names for context properties,
 * metrics and events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using Common.CompositeEvents;
using ZenreVex.Hud;
using ZenreVex.Import;
using Microsoft.ApplicationInsights;

namespace ZenreVex.Telemetry
{
    /// <summary>
    /// All members are static, so the static constructor finishes before any of them can be used.
    /// </summary>
    public class Telemetric
    {
        /// <summary>
        /// Shared client; the helper methods return it so calls can be chained.
        /// </summary>
        public static TelemetryClient Main;
        /// <summary>
        /// Names already sent through TrackEventOnce during this process; it is held in memory
        /// only, so a restart sends each name again.
        /// </summary>
        public static HashSet<string> TrackedOneTimeEvents;

        /// <summary>
        /// Values set on Main.Context here are attached to every item the client sends afterwards.
        /// </summary>
        static Telemetric()
        {
            TrackedOneTimeEvents = new HashSet<string>();
            Main = new TelemetryClient();
            Main.InstrumentationKey = "00000000-0000-0000-0000-000000000000";

            // A fresh GUID per start makes each run of the application a separate session.
            Main.Context.Session.Id = Guid.NewGuid().ToString();
            // The fingerprint serves as both user id and account id.
            Main.Context.User.Id = new FingerPrintProvider().GetFingerPrint();
            Main.Context.User.AccountId = Main.Context.User.Id;

            Main.Context.Component.Version = VersionProvider.VersionString.ToString();
            Main.Context.Device.Language = CultureInfo.InstalledUICulture.Name;
            Main.Context.Device.OperatingSystem = Environment.OSVersion.VersionString;
            // Built from the primary screen's WPF size in device-independent units, for example
            // "1920x1080".
            Main.Context.Device.ScreenResolution = SystemParameters.PrimaryScreenWidth + "x" + SystemParameters.PrimaryScreenHeight;

            // Main is already assigned above, which SetContextProperty needs;
            // TeleProperties.FingerPrint is filled by that class's own static constructor.
            SetContextProperty(TeleProperties.FingerPrint, new FingerPrintProvider().GetFingerPrint());

            // On closing, the event goes out with the HUD properties, and Flush follows so that
            // items still buffered are sent before the process ends.
            Workflow.EventAggregator.GetEvent<ApplicationClosing>().Subscribe(x =>
            {
                Main.TrackEvent(TeleEvents.ApplicationClosing, HudTelemetry.GetProperties());
                Main.Flush();
            });

            // Each manual import start is recorded with no properties or metrics.
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Subscribe(x =>
            {
                Main.TrackEvent(TeleEvents.ImportStarted);
            });
        }

        /// <summary>
        /// Sets a custom property that rides on every later item Main sends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelemetryClient SetContextProperty(string property, object value)
        {
            // Overwrites any earlier value under the same name. A null value (an answer without
            // that part) is stored as null.
            Main.Context.Properties[property] = value?.ToString();
            return Main;
        }

        /// <summary>
        /// Metrics are passed as alternating name and value, for example (TeleMetrics.TotalHands,
        /// 1500, TeleMetrics.ErrorsCount, 2) gives {"Total hands": 1500, "Errors count": 2}; no
        /// custom properties are sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelemetryClient TrackEvent(string eventName, params object[] metrics)
        {
            Main.TrackEvent(eventName, null, GetMetrics(metrics));
            return Main;
        }

        /// <summary>
        /// Only the first call for a given name sends anything; later calls with that name are
        /// dropped even if their properties or metrics differ.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackEventOnce(string eventName, Dictionary<string, string> properties = null, Dictionary<string, double> metrics = null)
        {
            if (!TrackedOneTimeEvents.Contains(eventName))
            {
                // The name is recorded before sending, so a later call is skipped even if this
                // send throws.
                TrackedOneTimeEvents.Add(eventName);
                Main.TrackEvent(eventName, properties, metrics);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, double> GetMetrics(object[] values)
        {
            // With no pairs the event is sent without measurements instead of with an empty
            // dictionary.
            if (values == null || values.Length == 0)
                return null;

            var dict = new Dictionary<string, double>();

            // Names sit at even indexes and values at the odd index after them, so an odd count
            // throws IndexOutOfRangeException at the last name.
            for (var i = 0; i < values.Length; i += 2)
            {
                // Throws InvalidCastException if a name is not a string, and ArgumentException on
                // a repeated name; the invariant culture makes a string value like "1.5" parse the
                // same under any user locale, and a null value becomes 0.
                dict.Add((string)values[i], Convert.ToDouble(values[i + 1], CultureInfo.InvariantCulture));
            }

            return dict;
        }
    }

    /// <summary>
    /// Keys for custom context properties passed to SetContextProperty; the static constructor
    /// fills in the readable text that appears in telemetry.
    /// </summary>
    public class TeleProperties
    {
        public static string FingerPrint;
        public static string SerialKey;
        public static string PosgressPasswordType;
        public static string HasActiveTrial;
        public static string HasExpiredTrial;
        public static string HasSerialKey;
        public static string HasActiveSubscription;
        public static string HasExpiredSubsctiption;
        public static string NLMaxBB;
        public static string LimMaxBB;
        public static string TrnyMaxBuyIn;
        public static string SideTrackerAIDatabase;
        public static string SideTrackerDatabase;
        public static string IsImporting;
        public static string PgVersion;
        public static string UsesPokerMaster;
        public static string HasActivePokerMasterSubscription;
        public static string HasActivePokerMasterTrial;
        public static string HasExpiredPokerMasterTrial;
        public static string PokerMasterSubscriptionType;

        static TeleProperties()
        {
            FingerPrint = "Finger print";
            SerialKey = "Serial key";
            PosgressPasswordType = "Postgress password";
            HasActiveTrial = "Has active trial";
            HasExpiredTrial = "Has expired trial";
            HasSerialKey = "Has Serial Key";
            HasActiveSubscription = "Has active subscription";
            HasExpiredSubsctiption = "Has expired subscription";

            NLMaxBB = "NL max bb";
            LimMaxBB = "LIM max bb";
            TrnyMaxBuyIn = "Tourney max buy-in";
            SideTrackerAIDatabase = "Side tracker ai database";
            SideTrackerDatabase = "Side tracker database";
            
            IsImporting = "Is importing";
            PgVersion = "PostgreSQL version";

            UsesPokerMaster = "Uses PokerMaster";
            HasActivePokerMasterSubscription = "Has Active PokerMaster subscription";
            HasActivePokerMasterTrial = "Has Active PokerMaster trial";
            HasExpiredPokerMasterTrial = "Has Expired PokerMaster trial";
            PokerMasterSubscriptionType = "PokerMaster subscription type";
        }
    }

    /// <summary>
    /// Metric names for the name/value pairs given to TrackEvent; units, where given, are part of
    /// the text, such as "(sec)", "(mb)" and "(ms)".
    /// </summary>
    public class TeleMetrics
    {
        public static string ApplicationLoadingTimeSec;
        public static string PlayersInDatabaseCount;
        public static string FirstActivePlayerHandsCount;
        public static string SecondActivePlayerHandsCount;
        public static string ThirdActivePlayerHandsCount;
        public static string ReplayerCustomProfilesCount;
        public static string HandsInDatabaseTotal;
        public static string TrialDaysLeft;
        public static string DaysSubscriptionLeft;
        public static string DaysWhenSubscriptionExpired;
        public static string DaysPokerMasterSubscriptionLeft;
        public static string DaysPokerMasterTrialLeft;
        public static string MaxTablesCount;
        public static string MostOftenTablesCount;
        public static string MainRoom;
        public static string HandsPerSecond;
        public static string TotalHands;
        public static string ErrorsCount;
        public static string AvailableMemoryMb;
        public static string UsedMemoryMb;
        public static string ConvertionFromOldTime;

        static TeleMetrics()
        {
            ApplicationLoadingTimeSec = "App loading (sec)";
            PlayersInDatabaseCount = "Player in db count";
            FirstActivePlayerHandsCount = "First active player hands count";
            SecondActivePlayerHandsCount = "Second active player hands count";
            ThirdActivePlayerHandsCount = "Third active player hands count";
            ReplayerCustomProfilesCount = "Replayer custom profiles count";
            HandsInDatabaseTotal = "Hands in db total";
            TrialDaysLeft = "Trial days left";
            DaysSubscriptionLeft = "Days subscription left";
            DaysWhenSubscriptionExpired = "Days subscription expired";
            DaysPokerMasterSubscriptionLeft = "Days PokerMaster subscription left";
            DaysPokerMasterTrialLeft = "Days PokerMaster trial left";
            MaxTablesCount = "Max tables count";
            MostOftenTablesCount = "Most often tables count";
            MainRoom = "Main room";
            HandsPerSecond = "Hands per second";
            TotalHands = "Total hands";
            ErrorsCount = "Errors count";
            AvailableMemoryMb = "Available memory (mb)";
            UsedMemoryMb = "Used memory (mb)";
            ConvertionFromOldTime = "Convertion from old (ms)";
        }
    }

    /// <summary>
    /// Event names; ApplicationClosing and ImportStarted are sent by the handlers subscribed in
    /// Telemetric's static constructor.
    /// </summary>
    public class TeleEvents
    {
        public static string ApplicationStarted;
        public static string MainWindowLoaded;
        public static string ConnectionToDbFailedOnStartUp;
        public static string StartupDbDialogFailed;
        public static string LoadingShutdownTimerElapsed;

        public static string ApplicationClosing;
        public static string HudShown;
        public static string EditorOpened;
        public static string FilterEditorOpened;
        public static string CustomFilterTested;
        public static string CustomFilterShownInEditorPreview;
        public static string ImportFromSideDatabaseStarted;
        public static string ImportStarted;
        public static string LightImportCompleted;
        public static string LightImportStopped;
        public static string BuildStatsCompleted;
        public static string BuildStatsStopped;
        public static string MemoryLimitReahed;
        public static string RunNotFromAdmin;

        static TeleEvents()
        {
            ApplicationStarted = "Application started";
            MainWindowLoaded = "Main window loaded";
            ConnectionToDbFailedOnStartUp = "Connection to db failed on startup";
            StartupDbDialogFailed = "Database dialog failed on startup";
            LoadingShutdownTimerElapsed = "Loading shut down timer elapsed";

            ApplicationClosing = "Application closing";
            HudShown = "Hud shown";
            EditorOpened = "Editor opened";
            FilterEditorOpened = "Filter editor opened";
            CustomFilterTested = "Custom filter tested";
            CustomFilterShownInEditorPreview = "Custom filter shown in editors preview";
            ImportFromSideDatabaseStarted = "Import from side database started";
            ImportStarted = "Import started";
            LightImportCompleted = "Light import completed";
            LightImportStopped = "Light import stopped";
            BuildStatsCompleted = "Build stats completed";
            BuildStatsStopped = "Build stats stopped";
            MemoryLimitReahed = "Memory limit reached";
            RunNotFromAdmin = "Run not from admin";
        }
    }

    public class SessionMetrics
    {
    }
}
