/*
 * Takes light-parsed hands into a cache one at a time, with FlushCache as a separate call.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public interface ISaveHandLightService
    {
        void AddHandToCache(HandLightParseResult hand);
        void FlushCache();
    }
}
