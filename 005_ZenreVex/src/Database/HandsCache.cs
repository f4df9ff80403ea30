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
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand GetHand(int idInDatase)
        {
            return LoadItem(idInDatase);
        }
    }
}
