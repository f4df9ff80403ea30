using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Typed form of IMultiEntityContainer: T tells which kind of entity EntityId refers to.
    /// </summary>
    public interface IMultiEntityContainer<T> : IMultiEntityContainer where T : MultiEntity
    {
    }
}
