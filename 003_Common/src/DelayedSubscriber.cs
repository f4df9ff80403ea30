/*
 * Debounces events. Each OnEvent call waits IntervalMs, then runs the action only if no later call
 * has arrived in the meantime, so a burst of calls gives one run with the last argument.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Common
{
    public class DelayedSubscriber<T>
    {
        private readonly Action<T> _action;
        public int IntervalMs;

        private object _lastAddedEvent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DelayedSubscriber(Action<T> action)
        {
            // The default quiet period is two seconds. The field is public and is read again on
            // every OnEvent call.
            IntervalMs = 2000;

            _action = action;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnEvent(T arg)
        {
            var tag = new object();
            // A fresh object marks this call. A later call replaces it, so the reference check in
            // the earlier continuation fails.
            _lastAddedEvent = tag;
            Task
                .Delay(IntervalMs)
                .ContinueWith(_ =>
                {
                    if (tag == _lastAddedEvent)
                    {
                        _action.Invoke(arg);
                    }
                });
        }
    }
}
