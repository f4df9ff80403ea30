using System;
using System.Runtime.CompilerServices;
using System.Timers;

namespace Common
{
    /// <summary>
    /// A timer that runs an action on each tick, and subclasses can override Action to change what
    /// runs.
    /// </summary>
    public class ActionTimer : Timer
    {
        private readonly Action _action;

        /// <summary>
        /// Ticks every intervalMs once launched; each tick runs Action, which by default runs the
        /// given action.
        /// </summary>
        public ActionTimer(double intervalMs, Action action = null) : base(intervalMs)
        {
            _action = action;
            Elapsed += OnTimedEvent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionTimer Launch()
        {
            Start();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Action()
        {
            // With no action set, a tick does nothing.
            _action?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTimedEvent(object obj, ElapsedEventArgs e)
        {
            Action();
        }
    }
}
