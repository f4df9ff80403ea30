/*
 * Samples available and used memory on a timer and raises MemoryLimitReached when a reading
 * crosses the policy's limit. The timer is created in the constructor but runs only after Start.
 * Each tick judges the reading stored by the previous tick as well as the new one, so the event
 * fires on the move into the over-limit state, not on every tick. IsOutOfMemory answers the same
 * question on demand without touching the stored readings.
 */
using System;
using System.Timers;
using Gurock.SmartInspect;

namespace Common
{
    public class MemoryMonitor : IDisposable
    {
        public event Action<MemoryEventArgs> MemoryLimitReached;

        private readonly IMemoryLimitReachedPolicy _memLimitPolicy;

        public readonly MemoryProvider MemoryProvider;

        private readonly Session _session;

        /// <summary>
        /// Holds the available-memory reading from the previous tick as named; both fields stay
        /// null until the first tick.
        /// </summary>
        private float? _unavailableMemory;
        private float? _usedMemory;

        private Timer _timer;

        /// <summary>
        /// Checks memory every checkIntervalMs once started; session, when given, logs each time
        /// the limit is reached.
        /// </summary>
        public MemoryMonitor(IMemoryLimitReachedPolicy memLimitPolicy, int checkIntervalMs, Session session = null)
        {
            _memLimitPolicy = memLimitPolicy;
            _session = session;
            MemoryProvider = new MemoryProvider(session);

            _timer = new Timer(checkIntervalMs);
            _timer.Elapsed += TimerOnElapsed;
        }

        public MemoryMonitor Start()
        {
            _timer.Start();

            return this;
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public bool IsOutOfMemory()
        {
            return _memLimitPolicy.IsOutOfMemoryLimit(MemoryProvider.GetAvailableMemoryMb(),
                MemoryProvider.GetUsedMemory());
        }

        /// <summary>
        /// Worked case: tick one is under the limit, so its readings are only stored; tick two is
        /// over, so the event fires; tick three is still over, so the first branch just stores it;
        /// after a tick under the limit, the next over-limit tick fires again.
        /// </summary>
        protected virtual void TimerTickHandler()
        {
            var curAvailableMemory = MemoryProvider.GetAvailableMemoryMb();
            var curUsedMemory = MemoryProvider.GetUsedMemory();

            if (_usedMemory.HasValue && _memLimitPolicy.IsOutOfMemoryLimit(_unavailableMemory.Value, _usedMemory.Value))
            {
                _unavailableMemory = curAvailableMemory;
                _usedMemory = curUsedMemory;
                return;
            }

            if (_memLimitPolicy.IsOutOfMemoryLimit(curAvailableMemory, curUsedMemory))
            {
                OnMemoryLimitReached(curUsedMemory, curAvailableMemory);

                // Storing the over-limit reading lets the first branch suppress the following ticks
                // while memory stays over the limit.
                _unavailableMemory = curAvailableMemory;
                _usedMemory = curUsedMemory;
                return;
            }

            _unavailableMemory = curAvailableMemory;
            _usedMemory = curUsedMemory;
        }

        protected void OnMemoryLimitReached(float curUsedMemory, float curAvailableMemory)
        {
            _session?.LogWarning($"Memory limit reached. Used ={curUsedMemory}, Available={curAvailableMemory}");

            // OverpassMemoryLimit is read before the fields are updated, so it reflects whether a
            // prior reading existed.
            MemoryLimitReached?.Invoke(new MemoryEventArgs()
            {
                UsedMemoryMb = curUsedMemory,
                AvailableMemoryMb = curAvailableMemory,
                OverpassMemoryLimit = _usedMemory != null
            });
        }

        public void Dispose()
        {
            _timer?.Stop();
            _timer?.Dispose();
        }

        private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            TimerTickHandler();
        }
    }
}
