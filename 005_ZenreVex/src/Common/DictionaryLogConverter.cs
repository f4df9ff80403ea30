using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    /// <summary>
    /// Writes a dictionary for the log as "key: value" lines.
    /// </summary>
    public class DictionaryLogConverter<TKey, TValue>
    {
        public string Convert(object value)
        {
            if (!(value is IDictionary<TKey, TValue> dictionary))
                return value?.ToString();

            return string.Join("\n", dictionary.Select(kv => $"{kv.Key}: {kv.Value}"));
        }
    }
}
