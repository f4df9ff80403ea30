/*
 * Shuts the application down in stages. ShutDown sets a one-way flag, so a second call just logs a
 * warning and returns. It then closes every window through the dispatcher, may show
 * ShutDownWindow, and runs ShutDownExecute. ShutDownExecute publishes ApplicationClosing and stops
 * the bundled database server if it is running. It then hands CloseGAAndQuit back to the
 * dispatcher, which disposes the GCNotifier before calling Application.Current.Shutdown.
 */
using Common;
using Common.CompositeEvents;
using Gurock.SmartInspect;
using ZenreVex;
using ZenreVex.Database;
using Microsoft.Practices.Prism.Events;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ZenreVex.Common;

namespace ZenreVex.Common
{
  public class ApplicationHelper
  {
    /// <summary>
    /// Set once by ShutDown and never cleared here, so later ShutDown calls return after logging a
    /// warning.
    /// </summary>
    public static bool IsShuttingDown;
    public static bool IsUnhandledExceptionCatched;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ShutDown()
    {
      LogSessions.Main.EnterMethod("ApplicationHelper.ShutDown");
      if (ApplicationHelper.IsShuttingDown)
      {
        ((Session) LogSessions.Main).LogWarning("Trying to shutdown when IsShuttingDown == true");
        ((Session) LogSessions.Main).LeaveMethod("ApplicationHelper.ShutDown");
      }
      else
      {
        ApplicationHelper.IsShuttingDown = true;
        ((Session) LogSessions.Main).LogMessage("Shutting down. IsMainThread = " + (object) DispatcherHelper.IsMainThread());
        DispatcherHelper.InvokeIfNotSTA((Action) (() =>
        {
          ApplicationHelper.CloseAllWindows();
          // Returns unless PsdCache is initialized and reports changes since the last auto import;
          // a null cache counts as unchanged.
          if (!Workflow.IsInitialized<PsdCache>() || !(Workflow.Get<PsdCache>()?.HasChangedAfterAutoImport() ?? false))
            return;
          new ShutDownWindow().Show();
        }), DispatcherPriority.Normal);
        // From the main thread, the remaining steps go to a pool task so stopping the server does
        // not hold that thread; from any other thread they run inline.
        if (DispatcherHelper.IsMainThread())
          Task.Factory.StartNew(new Action(ApplicationHelper.ShutDownExecute));
        else
          ApplicationHelper.ShutDownExecute();
        ((Session) LogSessions.Main).LeaveMethod("ApplicationHelper.ShutDown");
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ShutDownExecute()
    {
      LogSessions.Main.EnterMethod("ApplicationHelper.ShutDownExecute");
      Workflow.EventAggregator?.GetEvent<ApplicationClosing>().Publish((object) null);
      if (PgBundledServerHelper.IsServerActive(ConfigDbServer.I.DataDirectory, (Session) LogSessions.Database))
      {
        ((Session) LogSessions.Database).LogMessage("Stopping bundled server");
        PgBundledServerHelper.StopServer(ConfigDbServer.I.DataDirectory, (Session) LogSessions.Database);
        ((Session) LogSessions.Database).LogMessage("BundledServerStopped");
      }
      DispatcherHelper.InvokeIfNotSTA(new Action(ApplicationHelper.CloseGAAndQuit), DispatcherPriority.Normal);
      ((Session) LogSessions.Main).LeaveMethod("ApplicationHelper.ShutDownExecute");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CloseAllWindows()
    {
      // Walks backwards because closing a window removes it from Application.Current.Windows; each
      // failed Close is swallowed so the remaining windows still close.
      for (int index = Application.Current.Windows.Count - 1; index >= 0; --index)
      {
        try
        {
          Application.Current.Windows[index]?.Close();
        }
        catch (Exception ex)
        {
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CloseGAAndQuit()
    {
      Workflow.Get<GCNotifier>()?.Dispose();
      Application.Current.Shutdown();
    }
  }
}
