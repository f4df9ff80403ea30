using System;
using System.Threading;

namespace Common
{
    /// <summary>
    /// Loops waiting for full garbage collections and reports each approach and completion to the
    /// observer.
    /// </summary>
    public class GCNotifier : IDisposable
    {
        private readonly IGCNotifierObserver _observer;
        private readonly int _sleepTime;

        public bool IsEnabled;

        /// <summary>
        /// Registers for full-collection notifications and watches for them on a background
        /// thread, pausing sleepTimeMs after each collection. The runtime refuses the registration
        /// while concurrent GC is on; then nothing is watched and IsEnabled stays false.
        /// </summary>
        public GCNotifier(IGCNotifierObserver observer, int sleepTimeMs)
        {
            _observer = observer;
            _sleepTime = sleepTimeMs;

            try
            {
                GC.RegisterForFullGCNotification(10, 10);
            }
            catch (InvalidOperationException)
            {
                return;
            }

            IsEnabled = true;
            new Thread(Notify) { IsBackground = true, Name = "GCNotifier" }.Start();
        }

        private void Notify()
        {
            while (IsEnabled)
            {
                if (GC.WaitForFullGCApproach() != GCNotificationStatus.Succeeded)
                {
                    // A failed or cancelled wait just retries; the loop only ends when IsEnabled
                    // turns false.
                    continue;
                }

                _observer.OnFullGCApproach();

                if (GC.WaitForFullGCComplete() == GCNotificationStatus.Succeeded)
                {
                    _observer.OnFullGCCompleted();
                }

                Thread.Sleep(_sleepTime);
            }
        }

        public void Dispose()
        {
            IsEnabled = false;
            // Cancelling releases a thread blocked in a wait, letting the loop see IsEnabled is
            // false and exit.
            GC.CancelFullGCNotification();
        }
    }
}
