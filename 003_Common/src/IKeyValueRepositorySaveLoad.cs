using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Storage behind KeyValueRepository: saves one value under its key and loads every stored
    /// value.
    /// </summary>
    public interface IKeyValueRepositorySaveLoad<TKey, TValue>
    {
        void Save(TKey key, TValue value);

        List<TValue> LoadAll();
    }
}
