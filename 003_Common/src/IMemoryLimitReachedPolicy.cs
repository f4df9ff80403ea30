namespace Common
{
    /// <summary>
    /// Decides from free and used memory, both in megabytes, whether MemoryMonitor should report
    /// the limit as reached.
    /// </summary>
    public interface IMemoryLimitReachedPolicy
    {
        bool IsOutOfMemoryLimit(float availableMemoryMb, float usedMemoryMb);
    }
}
