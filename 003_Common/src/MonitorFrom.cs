namespace Common
{
    /// <summary>
    /// What the monitor lookup returns for a point outside every monitor (the native
    /// MONITOR_DEFAULTTO* flags).
    /// </summary>
    public enum MonitorFrom : uint
    {
        /// <summary>
        /// No monitor: the handle is zero.
        /// </summary>
        ReturnNull = 0
    }
}
