using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Told by a range editor whenever its range changes.
    /// </summary>
    public interface IRangeChangedObserver
    {
        void OnRangeChanged(Range range);
    }
}
