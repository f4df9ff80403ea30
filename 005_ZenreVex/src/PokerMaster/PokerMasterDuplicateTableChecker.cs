using System.Collections.Generic;
using CalsaLia.PokerMasterCore.Services;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterDuplicateTableChecker
    {
        /// <summary>
        /// Public and never initialized here, so callers must assign it before use.
        /// </summary>
        public Dictionary<long, SourceDestination> _cache;

        /// <summary>
        /// The first connection that reports a table owns it. The same table reported by any
        /// other connection, e.g. a second emulator watching it, is a duplicate and is skipped.
        /// </summary>
        public bool IsDuplicate(long tableId, SourceDestination sourceDestination)
        {
            lock (_cache)
            {
                if (_cache.TryGetValue(tableId, out SourceDestination owner))
                    return !owner.Equals(sourceDestination);

                _cache.Add(tableId, sourceDestination);
                return false;
            }
        }
    }
}
