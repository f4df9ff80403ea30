using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    /// <summary>
    /// Hands are looked up through the inherited key-value cache, keyed by their database id.
    /// </summary>
    public class HandsCache : KeyValueCache<int, Hand>, IHandsProvider
    {
        public HandsCache() : base(LoadHand)
        {
        }

        /// <summary>
        /// Reads the hand stored under the id; null when there is none or it can't be parsed.
        /// </summary>
        private static Hand LoadHand(int idInDatabase)
        {
            return QueryHelper.GetHandsQueryString(new[] { idInDatabase }).ExecuteGetHands().FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand GetHand(int idInDatase)
        {
            return LoadItem(idInDatase);
        }
    }
}
