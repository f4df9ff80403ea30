namespace ZenreVex.Common
{
    /// <summary>
    /// Base of a background job that is started and stopped on request. A derived worker does
    /// its work in Start and checks StopRequested to end early; Stop asks it to end.
    /// </summary>
    public class Worker
    {
        private volatile bool stopRequested;
        private volatile bool isWorking;
        private volatile bool isStopping;

        /// <summary>
        /// Set by Stop and cleared by the next Start.
        /// </summary>
        public bool StopRequested => stopRequested;

        public bool IsWorking
        {
            get => isWorking;
            protected set => isWorking = value;
        }

        /// <summary>
        /// True from a stop request until the worker has wound down.
        /// </summary>
        public bool IsStopping
        {
            get => isStopping;
            protected set => isStopping = value;
        }

        public virtual void Start()
        {
            stopRequested = false;
            IsWorking = true;
        }

        public virtual void Stop()
        {
            stopRequested = true;
            IsStopping = true;
            IsWorking = false;
        }
    }
}
