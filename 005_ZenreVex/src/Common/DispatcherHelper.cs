using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace ZenreVex.Common
{
    /// <summary>
    /// Runs code on the application's UI thread.
    /// </summary>
    public static class DispatcherHelper
    {
        private static Dispatcher Dispatcher => Application.Current?.Dispatcher;

        public static bool IsMainThread()
        {
            var dispatcher = Dispatcher;
            return dispatcher == null || dispatcher.CheckAccess();
        }

        /// <summary>
        /// Queues the action on the UI thread at the given priority (also when called on that thread,
        /// so Background/Input work runs after what is pending); Wait() on the result blocks until it has run.
        /// </summary>
        public static DispatcherOperation Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            return Dispatcher.BeginInvoke(action, priority);
        }

        /// <summary>
        /// On an STA thread the action runs at once and null is returned; otherwise it is queued
        /// on the UI thread and the returned task completes when it has run.
        /// </summary>
        public static Task InvokeIfNotSTA(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                action();
                return null;
            }

            var dispatcher = Dispatcher;
            if (dispatcher == null)
            {
                action();
                return null;
            }

            return dispatcher.InvokeAsync(action, priority).Task;
        }
    }
}
