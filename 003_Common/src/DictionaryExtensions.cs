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
    }
}
