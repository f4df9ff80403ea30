using System.Collections.Generic;

namespace Common
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Adds the key, or replaces its value when it is already there.
        /// </summary>
        public static void AddOrSet<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            dict[key] = value;
        }

        /// <summary>
        /// Adds the key only when it is missing; an existing value is kept.
        /// </summary>
        public static void AddIfNotExists<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            if (!dict.ContainsKey(key))
                dict.Add(key, value);
        }

        /// <summary>
        /// The value for key, or default(TValue) when the key is missing.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            TValue value;
            dict.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Removes the key if present; a missing key is no error.
        /// </summary>
        public static void RemoveIfExists<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            if (dict.ContainsKey(key))
                dict.Remove(key);
        }

        /// <summary>
        /// True when both hold the same keys with equal values (object.Equals); two nulls count as
        /// equal, a null and a non-null as unequal.
        /// </summary>
        public static bool ContainsEqualItems<TKey, TValue>(this IDictionary<TKey, TValue> dict, IDictionary<TKey, TValue> other)
        {
            if (dict == null || other == null)
                return dict == null && other == null;

            if (dict.Count != other.Count)
                return false;

            foreach (var pair in dict)
            {
                TValue otherValue;
                if (!other.TryGetValue(pair.Key, out otherValue) || !object.Equals(pair.Value, otherValue))
                    return false;
            }

            return true;
        }
    
        /// <summary>
        /// Appends value to the key's list, creating the list for a new key.
        /// </summary>
        public static void AddOrAddToList<TKey, TValue>(this IDictionary<TKey, List<TValue>> dict, TKey key, TValue value)
        {
            if (!dict.TryGetValue(key, out var list))
                dict[key] = list = new List<TValue>();
            list.Add(value);
        }

        /// <summary>
        /// Inserts value at index in the key's list, creating the list for a new key.
        /// </summary>
        public static void AddOrInsertToList<TKey, TValue>(this IDictionary<TKey, List<TValue>> dict, TKey key, int index, TValue value)
        {
            if (!dict.TryGetValue(key, out var list))
                dict[key] = list = new List<TValue>();
            list.Insert(index, value);
        }

        /// <summary>
        /// Appends text to the key's string, or adds the key with text.
        /// </summary>
        public static void AddOrAddToStr<TKey>(this IDictionary<TKey, string> dict, TKey key, string text)
        {
            dict[key] = dict.TryGetValue(key, out var current) ? current + text : text;
        }

        public static void AddOrIncrement<TKey>(this IDictionary<TKey, int> dict, TKey key, int by)
        {
            dict[key] = dict.TryGetValue(key, out var current) ? current + by : by;
        }

        public static void AddOrIncrement<TKey>(this IDictionary<TKey, double> dict, TKey key, double by)
        {
            dict[key] = dict.TryGetValue(key, out var current) ? current + by : by;
        }

        /// <summary>
        /// The key's value; a new TValue is added for a missing key and returned.
        /// </summary>
        public static TValue GetOrCreate<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key) where TValue : new()
        {
            if (!dict.TryGetValue(key, out var value))
                dict[key] = value = new TValue();
            return value;
        }

        /// <summary>
        /// Removes the first entry holding value; false when there is none.
        /// </summary>
        public static bool RemoveFirstValue<TKey, TValue>(this IDictionary<TKey, TValue> dict, TValue value)
        {
            foreach (var entry in dict)
            {
                if (EqualityComparer<TValue>.Default.Equals(entry.Value, value))
                    return dict.Remove(entry.Key);
            }
            return false;
        }
}
}
