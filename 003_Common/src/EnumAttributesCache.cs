using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// Caches the first attribute of type TAttribute found on each enum member, keyed by the enum
    /// value, so reflection runs once per key.
    /// </summary>
    public class EnumAttributesCache<TKey, TAttribute>
    {
        /// <summary>
        /// Dictionary which holds the cached attribute
        /// </summary>
        private readonly Dictionary<TKey, TAttribute> _dictionary = new Dictionary<TKey, TAttribute>();

        /// <summary>
        /// Gets the attribute of type <see cref="T:TAttribute"/> on enum <paramref name="key"/>. Returns null if not found
        /// </summary>
        /// <param name="key">Enum Key</param>
        /// <returns>
        /// Returns the attribute of type <see cref="T:TAttribute"/> or null if not found on <paramref name="key"/>
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TAttribute GetValue(TKey key)
        {
            // The lookup and the insert sit under one lock, so two threads asking for the same new
            // key cannot both add it and make Add throw.
            lock (_dictionary)
            {
                TAttribute  value;
                // A cached null counts as a hit too, so a member without the attribute is not
                // reflected on again.
                if (_dictionary.TryGetValue(key, out value))
                {
                    return value;
                }

                // Look for our attribute
                value = typeof(TKey).GetField(key.ToString()).GetCustomAttributes().OfType<TAttribute>().FirstOrDefault();

                // A null result is stored as well, which keeps later calls for this key from
                // reflecting again.
                _dictionary.Add(key, value);

                return value;
            }
        }
    }
}
