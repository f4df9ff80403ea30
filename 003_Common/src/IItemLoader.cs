namespace Common
{
    /// <summary>
    /// Loads the value for one key, e.g. for KeyValueCache on a cache miss.
    /// </summary>
    public interface IItemLoader<TKey, TValue>
    {
        TValue LoadItem(TKey key);
    }
}
