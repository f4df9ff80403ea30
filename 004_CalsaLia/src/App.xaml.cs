/*
 * Starts the WPF application. On startup it applies any configured UI language, checks
 * prerequisites (framework version, OS bitness with the bundled server directory, a single running
 * instance) and ends early if one fails. It then routes UI-thread, background and unobserved-task
 * exceptions to handlers, registers the dispatcher and a GC notifier with Workflow, and starts an
 * async sequence that shows a splash screen, loads data and opens the main window. The exception
 * handlers share the ApplicationHelper flags IsUnhandledExceptionCatched and IsShuttingDown, so
 * only the first UI-thread failure shows the critical error dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using Common;
using Gurock.SmartInspect;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Telemetry;

namespace CalsaLia
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            LanguageHelper.OnPreviewApplicatonLoading();

            if (ZenreVex.Config.ConfigLanguage.I.CustomLanguage != null)
            {
                // Any CustomLanguage other than English maps to "ru"; a null setting leaves the
                // system culture in place.
                var language = ZenreVex.Config.ConfigLanguage.I.CustomLanguage == Languages.English ? "en-US" : "ru";
                Thread.CurrentThread.CurrentCulture = new CultureInfo(language);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
                // Overriding LanguageProperty metadata makes WPF elements format text with the
                // chosen culture rather than the default en-US.
                FrameworkElement.LanguageProperty.OverrideMetadata(
                    typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag))
                    );
            }

            if (!DotNetVersionHelper.Is46RCOrHigher())
            {
                var hyperLink = new Hyperlink(new Run(".Net Framework 4.6"))
                                {
                                    NavigateUri = new Uri("http://www.google.com/?gws_rd=cr,ssl&ei=CJxOVuD1IYKLuwSsm4CACw#q=.net+framework+4.6")
                                };
                // Clicking the link opens the URI with the system handler and then ends the
                // application.
                hyperLink.RequestNavigate += (sender, e1) =>
                {
                    Process.Start(e1.Uri.ToString());
                    ApplicationHelper.ShutDown();
                };

                var window = new Window
                             {
                                 Content = new TextBlock
                                           {
                                               FontSize = 18,
                                               Margin = new Thickness(20)
                                           }.WithInlines(new Run("Please, install "), hyperLink),
                                 SizeToContent = SizeToContent.WidthAndHeight,
                                 WindowStartupLocation = WindowStartupLocation.CenterScreen
                             };
                // ShowDialog blocks until the window closes, so the shutdown below runs whether or
                // not the link was used.
                window.ShowDialog();
                Current?.Shutdown();
                return;
            }

            if (!Environment.Is64BitOperatingSystem && !Directory.Exists(PgBundledServerHelper.PgsqlBinDirectory))
            {
                MessageBox.Show("32bit OS is not supported by this instanse. Please, download 32bit installer of CalsaLia");
                ApplicationHelper.ShutDown();
            }

            // A second copy shows a message and exits before any handlers or windows are set up.
            if (ApplicationInstanceHelper.IsAnotherInstanceExisted(5000))
            {
                MessageBox.Show("Another process of \"CalsaLia.exe\" running.");
                Current.Shutdown();
                return;
            }

            // Handlers are attached only after the prerequisite checks, so failures during those
            // checks do not reach them.
            Dispatcher.UnhandledException += DispatcherOnUnhandledException;
            UnhandledExceptionMonitor.UnhandledException += AppDomainOnUnhandledException;           

            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

            Workflow.RegisterInstance(Dispatcher);
            Workflow.RegisterInstance(new GCNotifier(new GCLogger(), 50));

            // With explicit shutdown the process stays alive between closing the splash screen and
            // showing the main window; it ends only through an explicit Shutdown call.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // Not awaited: OnStartup returns at once and the rest of startup continues on the
            // dispatcher.
            StartupActionsAsync();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            // Unobserved task exceptions take the same path as background-thread exceptions.
            AppDomainOnUnhandledException(unobservedTaskExceptionEventArgs.Exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AppDomainOnUnhandledException(Exception ex)
        {
            // Setting the flag makes the UI-thread handler ignore later exceptions; this handler
            // does not check it, so every background exception is processed.
            ApplicationHelper.IsUnhandledExceptionCatched = true;

            // During shutdown the exception is only logged, with no telemetry or dialog.
            if (ApplicationHelper.IsShuttingDown)
            {
                LogSessions.Main.LogException("Unhanlded exception while shutting down in a background thread", ex);
                return;
            }

            LogSessions.Main.LogException("Unhandled exception in background thread", ex, Level.Fatal);
            Telemetric.Main.TrackException(ex, new Dictionary<string, string> { { "Is Fatal", "true" } });
            Telemetric.Main.Flush();
            // The dialog is shown through the dispatcher at Send priority, and Wait blocks this
            // thread until it closes; the null-conditional skips waiting when no task is returned.
            DispatcherHelper
                .InvokeIfNotSTA(() => new CriticalErrorDialogWindow { DataContext = new CriticalErrorDialogViewModel(ex), Topmost = true }.ShowDialog(),
                                DispatcherPriority.Send)?.Wait();

            ApplicationHelper.ShutDown();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void DispatcherOnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Only the first UI-thread exception is handled here; later ones return with Handled
            // left false.
            if (ApplicationHelper.IsUnhandledExceptionCatched)
                return;

            ApplicationHelper.IsUnhandledExceptionCatched = true;
            
            if (ApplicationHelper.IsShuttingDown)
            {
                LogSessions.Main.LogException("Unhanlded exception while shutting down in the main thread", e.Exception);
                // Marking it handled keeps WPF from raising it further while the application is
                // already closing.
                e.Handled = true;
                return;
            }

            LogSessions.Main.LogException("Unhandled exception in main thread", e.Exception, Level.Fatal);
            Telemetric.Main.TrackException(e.Exception, new Dictionary<string, string> { {"Is Fatal", "true"} });
            Telemetric.Main.Flush();
            // Handled is set before the modal dialog, and the application then ends through
            // ShutDown once the dialog closes.
            e.Handled = true;
            new CriticalErrorDialogWindow
            {
                DataContext = new CriticalErrorDialogViewModel(e.Exception) ,
                Topmost = true
            }.ShowDialog();

            ApplicationHelper.ShutDown();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async private void StartupActionsAsync()
        {
            Telemetric.TrackEvent(TeleEvents.ApplicationStarted);

            var splashScreenViewModel = new SplashScreenViewModel();
            var splashScreen = new SplashScreen { DataContext = splashScreenViewModel };
            splashScreen.Show();

            // The stopwatch times only LoadProtoMetadata, and the elapsed milliseconds are sent as
            // a metric.
            var sw = Stopwatch.StartNew();
            ModelModule.LoadProtoMetadata();
            sw.Stop();
            Telemetric.Main.TrackMetric(TeleMetrics.ConvertionFromOldTime, sw.ElapsedMilliseconds);

            // Loader receives the splash view model; a false result shuts the application down
            // without opening the main window.
            var loadTask = Loader.LoadAsync(splashScreenViewModel);
            var result = await loadTask;

            if(!result)
            {
                ApplicationHelper.ShutDown();
                return;
            }

            // The splash screen closes before the main window opens; explicit shutdown mode keeps
            // the process running in between.
            splashScreen.Close();
            new MainWindow { DataContext = new MainWindowViewModel() }.Show();
        }

        #endregion
    }
}
